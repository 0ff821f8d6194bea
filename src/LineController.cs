/*
 * Each frame, sets the attached LineRenderer's vertices to the listed transforms' positions, in
 * array order.
 */
using UnityEngine;

public class LineController : MonoBehaviour
{
		public Transform[] Positions;

		private LineRenderer Line;

		void Start ()
		{
				Line = GetComponent<LineRenderer> ();
		}

		void Update ()
		{
				int i = 0;
				// Resizing first keeps the vertex count equal to the array length.
				this.Line.SetVertexCount (Positions.Length);
				foreach (Transform child in Positions) {
						this.Line.SetPosition (i++, child.transform.position);
				}
		}
}
