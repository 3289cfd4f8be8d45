using UnityEngine;

/// <summary>
/// Base of the older split weapons: the movement that runs on the owner, the proxies and the
/// server alike. The subclasses do all of the work.
/// </summary>
public class WeaponStateOPS : uLink.MonoBehaviour {

	protected virtual void Awake() {
	}

	protected virtual void Start() {
	}

	protected virtual void Update() {
	}
}
