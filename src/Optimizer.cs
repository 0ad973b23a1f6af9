/*
 * Turns objects tagged gtag on or off by their squared distance from this transform. Start
 * collects the tagged objects and checks each one once; after that, while on is set, Update
 * rechecks one object per frame in round-robin order. Objects at or beyond sqrDist are deactivated
 * and nearer ones are activated, so sqrDist 2500 means 50 units.
 */
using UnityEngine;

public class Optimizer : MonoBehaviour {
	public bool on;
	public float sqrDist;
	public int steps;
	public string gtag;

	private int x = 0;
	
	private GameObject[ ] g;
	private Transform[ ] trg;
	private Vector3 vdist;
	private Transform tr;

	void Start( )
	{
		tr = transform;
		g = GameObject.FindGameObjectsWithTag(gtag);
		trg = new Transform[ g.Length ];
		for (int n = 0; n < g.Length; n++) {
			trg[ n ] = g[ n ].transform;
			if( g[ n ] != null)
			{
				vdist = trg[ n ].position - tr.position;
				if(g[ n ].activeSelf)
				{
					if(vdist.sqrMagnitude >= this.sqrDist) g[ n ].SetActive(false);
				} else { 
					if(vdist.sqrMagnitude <= this.sqrDist) g[ n ].SetActive(true);
				}
			}
		}
		Debug.Log ("<color=red>LOD OBJS = " + g.Length + "</color>");
	}

	void Update( )
	{
		if(on && g.Length > 0)
		{
			// The index advances before it is used, so the first Update checks object 1 and object
			// 0 is reached after the wrap.
			x++;
			if(x >= g.Length)
			{
				x = 0;
			}
			
			if( g[ x ] != null)
			{
				vdist = trg[ x ].position - tr.position;
				if(g[ x ].activeSelf)
				{
					if(vdist.sqrMagnitude >= this.sqrDist) g[ x ].SetActive(false);
				} else { 
					if(vdist.sqrMagnitude <= this.sqrDist) g[ x ].SetActive(true);
				}
			}
		}
	}
}
