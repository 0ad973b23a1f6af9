/*
 * Moves a bot toward targets handed out by its BotSpot and varies its pace at random. Each frame
 * Update asks mother for a target when it holds none, and asks for the next one once within
 * ACHIEVED_ZONE. It then steps the animator's Blend value and moves by it, so both speed and
 * turning scale with Blend. RoverUpdate is called from outside and calls mother.KillBaby once the
 * bot is more than CHECK_DISTANCE_MAX from the train car.
 */
using System.Linq;
using UnityEngine;

public class Rover : MonoBehaviour
{
    private const float CHECK_DISTANCE_MAX = 130f;
    private const float ACHIEVED_ZONE = 2f;

    public float maxSpeed;
    public BotSpot mother;

    private Transform player;
    public Transform target;
    private Animator animator;
    
    private float timerToChangeMove;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // An inspector value below 1 is raised to 1, so maxSpeed never starts below 1.
        if (maxSpeed < 1f)
        {
            Debug.Log("Автоматически выставлена скорость боту!");
            maxSpeed = 1f;
        }
    }

    public void RoverUpdate()
    {
        if (player == null)
        {
            // The train car transform is looked up on the first call and then cached.
            player = Train.Instance.trainCar.TrainObj.transform;
        }
        float dist = Vector3.Distance(transform.position, player.position);

        if (dist > CHECK_DISTANCE_MAX)
        {
            mother.KillBaby();
        }
    }

    private void Update()
    {
        if (target == null)
        {
            target = mother.GuideBaby(null, true);
        }

        float dist = Vector3.Distance(transform.position, target.position);

        if (dist < ACHIEVED_ZONE)
        {
            target = mother.GuideBaby(target, true);
        }

        AnimationUpdate();
        MovementUpdate();
    }

    private void MovementUpdate()
    {
        // Speed is per frame and not scaled by deltaTime: with maxSpeed 5 and Blend 0.5 the bot
        // moves 0.02*5*0.5 = 0.05 units each frame, and Blend 0 stops both moving and turning.
        float speed = 0.02f * maxSpeed * animator.GetFloat("Blend");
        float rotationSpeed = 4f * animator.GetFloat("Blend");
        Vector3 direction = (target.position - transform.position).normalized;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up), rotationSpeed * Time.deltaTime);
        transform.position += direction * speed;
    }

    private void AnimationUpdate()
    {
        timerToChangeMove -= Time.deltaTime;

        // Random.Range(0, 2) on ints yields 0 or 1, so raising and lowering are equally likely,
        // and each sets a fresh timer.
        if (timerToChangeMove < 0f)
        {
            int random = Random.Range(0, 2);
            if (random > 0)
            {
                RaiseAnimation();
            }
            else
            {
                LowerAnimation();
            }
        }
    }

    private void RaiseAnimation()
    {
        animator.SetBool("Moving", true);
        animator.SetFloat("Blend", Mathf.Min(animator.GetFloat("Blend") + 0.25f, 1f));
        timerToChangeMove = Random.Range(4f, 6f);
    }

    private void LowerAnimation()
    {
        float curValue = animator.GetFloat("Blend");

        // Blend falls in steps of 0.25, so from 0.25 the result would be 0: Moving is cleared and
        // Blend is pinned to exactly 0.
        if (curValue - 0.25f < 0.01f)
        {
            animator.SetBool("Moving", false);
            animator.SetFloat("Blend", 0f);
        }
        else
        {
            animator.SetFloat("Blend", curValue - 0.25f);
        }
        timerToChangeMove = Random.Range(3f, 5f);
    }

    /// <summary>
    /// Null is ignored and the current target is kept.
    /// </summary>
    public void ChangeTargetIfClose(Transform newTarget)
    {
        if (newTarget != null)
        {
            target = newTarget;
        }
    }
}
