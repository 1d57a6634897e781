/*
 * Offers a SwitchText method that does nothing.
 */
using UnityEngine;

public class GameTextSwitchEmpty : MonoBehaviour
{
	private void SwitchText()
	{
	}
}
