/*
 * Spins the object in place about a randomly wandering axis, at m_speed degrees per second.
 */
using UnityEngine;
using System;



public class Rotatearound : MonoBehaviour {

	float x;
	float z;
	public float m_speed=100;

	void Start(){

	}
	// Update is called once per frame
	void Update () {
		{
			x += Time.deltaTime *UnityEngine.Random.Range (-1.5f, 1.5f);
			z += Time.deltaTime * UnityEngine.Random.Range(-1.5f, 1.5f);
			// The fixed 0.6 y part keeps the axis nonzero however x and z drift.
			this.transform.RotateAround(transform.position, new Vector3(x,0.6f,z).normalized, Time.deltaTime * m_speed);

		}
	}
}
