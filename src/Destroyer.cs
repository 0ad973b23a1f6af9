using UnityEngine;

public class Destroyer : MonoBehaviour
{
		public float life = 1f;

		// Update is called once per frame
		void Update ()
		{
				life -= Time.deltaTime;
				if (life < 0) {
						Destroy (this.gameObject);
				}
		}
}
