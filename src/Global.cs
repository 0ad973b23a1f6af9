/*
 * Static state shared game-wide: selected train and wagon, score, current level, direction flags,
 * and stat tables for ships and trains.
 */
using UnityEngine;
using System.Collections.Generic;
public static class Global {

	public struct Ship
	{
		public string name;
		public float spent;

		public float health;
		public float speed;
		public float rotationspeed;

		public float damage;
		public float range;

		public float boom;
		public float accuracy;

		public int canon;
		public float bullettime;
	}
	public struct TrainStat
	{
		public string name;
		public float spent;
		public float speed;
		public float engine;
		public float breakes;
		public int vagoncount;
		public List<float> vagon;
		public float peoplesinvagon;
	}

	public static float DAMAGEPlayer;
	public static bool reverse=false;
	public static bool right=false;

	public static int TrainSelect=0;
	public static int VagonSelect=0;

	public static int Score=0;
	public static int currentLVL=0;

	/// <summary>
	/// These are fixed-size arrays of structs, zeroed until filled, and vagon stays null until
	/// assigned. An edit must go through the array element, because a struct copied into a variable
	/// does not write back.
	/// </summary>
	public static Global.Ship[] ships= new Global.Ship[7];
	public static Global.TrainStat[] train= new Global.TrainStat[8];

}
