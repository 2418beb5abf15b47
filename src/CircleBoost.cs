/*
 * Stores one int per block, which the tests read from each active Block as its life.
 */
using UnityEngine;

public class CircleBoost : MonoBehaviour
{
	public int lifevalue;
}
