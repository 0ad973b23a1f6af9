/*
 * Swings a pair of doors open or shut around their local X axis over several frames. Trigger flips
 * the wanted state and starts the motion. When opening, Update turns the negative door toward -90
 * and the positive door toward +90 at 100 degrees a second. When closing it turns both back toward
 * 0, and it stops once either door passes its bound.
 */
using UnityEngine;

public class StationDoor : MonoBehaviour
{
    [Tooltip("Positive Direction Door")]
    public Transform doorPositive;
    [Tooltip("Negative Direction Door")]
    public Transform doorNegative;

    private bool isOpened;
    private bool inProcess;

    private const float speed = 100f;

    private void Update()
    {
        if (inProcess)
        {
            // eulerAngles reports X in the range 0..360, not as a signed angle.
            Vector3 rotationNegative = doorNegative.localRotation.eulerAngles;
            Vector3 rotationPositive = doorPositive.localRotation.eulerAngles;

            if (isOpened)
            {
                float newXNegative = rotationNegative.x - Time.deltaTime * speed;
                float newXPositive = rotationPositive.x + Time.deltaTime * speed;

                // Both doors snap to their end angles together as soon as either one passes its
                // limit.
                if (newXNegative < -90 || newXPositive > 90)
                {
                    newXNegative = -90;
                    newXPositive = 90;
                    inProcess = false;
                }

                doorNegative.localRotation = Quaternion.Euler(newXNegative, rotationNegative.y, rotationNegative.z);
                doorPositive.localRotation = Quaternion.Euler(newXPositive, rotationPositive.y, rotationPositive.z);
            }
            else
            {
                // A door at -45 reads 315; subtracting 360 when X is above 180 gives back -45
                // before the step is added, so the comparison with 0 works.
                float newXNegative = (rotationNegative.x > 180 ? rotationNegative.x - 360 : rotationNegative.x) + Time.deltaTime * speed;
                float newXPositive = rotationPositive.x - Time.deltaTime * speed;

                if (newXNegative > 0 || newXPositive < 0)
                {
                    newXNegative = 0;
                    newXPositive = 0;
                    inProcess = false;
                }

                doorNegative.localRotation = Quaternion.Euler(newXNegative, rotationNegative.y, rotationNegative.z);
                doorPositive.localRotation = Quaternion.Euler(newXPositive, rotationPositive.y, rotationPositive.z);
            }
        }
    }

    public void Trigger()
    {
        Debug.Log("TRIGGERED!");
        // Triggering during a motion reverses direction from the current angles.
        isOpened = !isOpened;
        inProcess = true;
    }
}
