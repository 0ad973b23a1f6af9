/*
 * Shows or hides each child renderer by its flat x/z distance from the main camera, rechecked
 * against distDraw. Tree positions are recorded once in Start, so later movement is not seen.
 */
using UnityEngine;

public class TreeOptimizator : MonoBehaviour {
	public float  distDraw=300;
	public TreeOpti[] trees;
	Transform     camTr;
	int timer;
	Vector2 vector=new Vector2(0,0),vPosCamera;
	void Start () {
		Renderer[] rTrees=transform.GetComponentsInChildren<Renderer>();
		 trees=new TreeOpti[rTrees.Length];
		for(int i=0;i<rTrees.Length;i++)
		{
			trees[i]=new TreeOpti(rTrees[i],rTrees[i].transform.position);
		}
		camTr=Camera.main.transform;
	}
	void Update()
	{
		timer++;
		// timer must climb to 16 before the scan runs and resets, so one scan happens per 16
		// frames.
		if(timer>15)
		{
			timer=0;
			vPosCamera.x=camTr.position.x;
			vPosCamera.y=camTr.position.z;
			for(int i=0;i<trees.Length;i++)
			{
				if(Distance(vPosCamera,trees[i].vPos)>distDraw)
				{
					// isDraw mirrors the renderer state, so enabled is written only on a change.
					if(trees[i].isDraw){trees[i].rend.enabled=false;trees[i].isDraw=false;}
				}
				else
				{
					if(!trees[i].isDraw){trees[i].rend.enabled=true;trees[i].isDraw=true;}
				}
			}
		}
	}
	public float Distance(Vector2 a,Vector2 b)
	{
		this.vector.x = a.x - b.x;
		this.vector.y = a.y - b.y;
		return (float)System.Math.Sqrt(this.vector.x * this.vector.x + this.vector.y * this.vector.y);
	}
	public class TreeOpti
	{
		public Renderer rend;
		public bool     isDraw=true;
		public Vector2  vPos;
		public TreeOpti(Renderer r,Vector3 v)
		{
			rend=r; vPos.x=v.x; vPos.y=v.z;
		}
	}

}
