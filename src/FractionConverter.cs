using System;

public static class FractionConverter
    {
        /// <summary>
        /// Converts a double into its fractional equivalent, returned as a string.
        /// </summary>
        /// <param name="num">The double to convert.</param>
        /// <param name="epsilon">
        ///     Restricts how close the fraction must be to the double, 
        ///     e.g. epsilon of 1 would accept 1/1 for 1.4, and 2/3 for 0.6
        /// </param>
        /// <param name="maxIterations">
        ///     Restricts how many denominations are tested.
        /// </param>
        public static string DoubleToFraction(double num, double epsilon = 0.0001, int maxIterations = 20)
        {
            double[] d = new double[maxIterations + 2];  // denominator
            d[1] = 1;
            double h = Math.Abs(num);    // hold divider
            double h1 = 0;               // numerator
            int i = 1;
            int integral = (int)num;
            double sub = Math.Abs(num - Convert.ToDouble(integral));
            while (i < maxIterations && Math.Abs(h1 / d[i] - sub) > epsilon)
            {
                i++;
                h = 1 / (h - (int)h);  // hold the divider
                d[i] = d[i - 1] * (int)h + d[i - 2];
                h1 = (int)(sub * d[i] + 0.5);
            }

            return String.Format((integral != 0 ? integral.ToString() + " " : num < 0 ? "-" : string.Empty) + "{0}/{1}", h1.ToString(), d[i].ToString());
        }
    }
