/*
 * Turns first-touch horizontal movement into a per-call delta. When a touch begins it records the
 * position and returns 0; after that it returns the x change since the previous call, for example
 * 200 → 215 gives 15. With no touch it returns 0.
 */
using UnityEngine;

public class InputSettingsController
{
    private Vector2 PreviousMousePosition = Vector2.zero;

    public float GetMouseXAxis()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                this.PreviousMousePosition = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                return 0f;
            }
            else
            {
                float Xaxis = Input.touches[0].position.x - PreviousMousePosition.x;
                this.PreviousMousePosition = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                return Xaxis;
            }
        }

        return 0;
    }
}
