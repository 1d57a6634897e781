/*
 * Each SwitchText call fires the next text link in turn and wraps around to the first.
 */
using UnityEngine;

public class GameTextSwitch : MonoBehaviour
{
	private void SwitchText()
	{
		this.textLink[this._index].SetText();
		this._index = (this._index + 1) % this.textLink.Length;
	}

	public GameTextLink[] textLink;

	private int _index;
}
