/*
 * Sends a NavMesh agent to a random object tagged botout and picks a new one on frames where
 * frameCount % 1000 is 1. The bot is removed when it enters a botout trigger. Wp is gathered once
 * in Start and needs at least one match, or Random.Range returns 0 and the index fails.
 */
using UnityEngine;
using UnityEngine.AI;

public class botout : MonoBehaviour
{
    private NavMeshAgent agent;
    private Animator animator;
    private GameObject[] Wp;
    private bool stay = false;
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        Wp = GameObject.FindGameObjectsWithTag("botout");
        agent.SetDestination(Wp[Random.Range(0, Wp.Length)].transform.position);
        animator = GetComponent<Animator>();
        agent.speed = 2f;
    }
    void Update()
    {
        if (Time.frameCount % 1000 == 1)
        {
            agent.SetDestination(Wp[Random.Range(0, Wp.Length)].transform.position);
        }
        // stay becomes true only just before the object is destroyed, so the walking animation
        // values are the ones normally applied.
        if (!stay)
        {
            animator.speed = 0.7f;
            animator.SetInteger("switch", 1);
        }
        else
        {
            animator.speed = 1f;
            animator.SetInteger("switch", 0);
        }

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "botout")
        {
            stay = true;
            Destroy(gameObject);
        }
    }
}
