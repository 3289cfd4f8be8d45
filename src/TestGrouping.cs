/*
 * Groups movement and health settings into serializable classes, so the Unity Inspector shows each
 * one as its own nested group on the component.
 */
using UnityEngine;

[System.Serializable]
public class MovementProperties
{	
	public float movementSpeed;
	public float turnSpeed = 1.0f;
}

[System.Serializable]
public class HealthProperties
{
	public float maxHealth;
	public float regenerationRate;
}

public class TestGrouping : MonoBehaviour
{
	public MovementProperties movementProperties;
	public HealthProperties healthProeprties;
}
