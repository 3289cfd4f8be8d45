/*
 * Component that stores one Language value on its game object.
 */
using UnityEngine;

public class EnumLanguage : MonoBehaviour
{
	public Language language;
}
