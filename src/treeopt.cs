/*
 * Thins out objects tagged TREE, then keeps active only those within dist of player, checking a
 * slice of the array each frame. Awake destroys each tree with a chance of 6 in 9. Start gathers
 * the survivors and sets their active state once. Update then walks about ten entries per frame
 * from offset x and wraps x to 0 at the end.
 */
using UnityEngine;
using System.Linq;

public class treeopt : MonoBehaviour
{
    public GameObject player;
    public float dist;
    public float tupd;
    GameObject[] gos;
    Vector2[] vs;
    float t;
    int x;
    // Use this for initialization
    void Awake()
    {
        gos = GameObject.FindGameObjectsWithTag("TREE");
        Debug.Log(gos.Length);
        for( int i = 0; i< gos.Length; i++)
        {
            // Random.Range(1, 10) on ints yields 1 to 9; the values 4 to 9 destroy the tree, so
            // about two thirds are removed.
            int rand = Random.Range(1, 10);
            if (rand >= 4)
            {
                Destroy(gos[i]);
            }
        }
    }

    void Start()
    {
        gos = GameObject.FindGameObjectsWithTag("TREE");
        Debug.Log(gos.Length);

        for (int i = 0; i < gos.Length; i++)
        {
            if (Vector3.Distance(gos[i].transform.position, player.transform.position) < dist)
            {
                gos[i].SetActive(true);
            }
            else
            {
                gos[i].SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gos.Length > 1000)
        {
            // Above 1000 entries, destroyed trees are dropped and the currently active tagged
            // trees merged in; Union removes the duplicates, and FindGameObjectsWithTag does not
            // return inactive trees.
            gos = gos.Where(g => g != null).Union(GameObject.FindGameObjectsWithTag("TREE")).ToArray();
            Debug.Log(gos.Length);
        }

        // i runs from 0 to 10, eleven checks, while x advances by 10, so the last entry of one
        // slice is checked again at the start of the next. Setting i to 1000 ends the loop at the
        // array end.
        for (int i = 0; i <= 10; i++)
        {
            if ((x + i) >= gos.Length)
            {
                i = 1000;
            }
            else if(gos[x+i] != null)
                {
                    if (Vector3.Distance(gos[x + i].transform.position, player.transform.position) < dist)
                    {
                        gos[x + i].SetActive(true);
                    }
                    else
                    {
                        gos[x + i].SetActive(false);

                    }
                }
            
        }
        x += 10;
        if (x >= gos.Length)
        {
            x = 0;
        }
    }
}
