/*
 * Turns on a particle effect object when its public method is called.
 */
using UnityEngine;

public class MakeParticleEffectHappen : MonoBehaviour {

    [SerializeField]
    private GameObject particleEffect;
	
    public void MakeParticleEffectHoppon()
    {
        particleEffect.SetActive(true);
    }
}
