/*
 * Gives the particle renderer the material at the current language's enum index, or the first
 * material when that index is out of range.
 */
using UnityEngine;

public class ParticuleSwitch : MonoBehaviour
{
	private void Start()
	{
		if ((int)GameTextManager.Instance.currentLanguage >= this.materials.Length)
		{
			this.particle.material = this.materials[0];
			return;
		}
		this.particle.material = this.materials[(int)GameTextManager.Instance.currentLanguage];
	}

	public ParticleSystemRenderer particle;

	public Material[] materials;
}
