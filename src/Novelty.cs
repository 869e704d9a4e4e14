/*
 * Activate shows this GameObject and, if asked, the particle system's object too; Deactivate hides
 * it.
 */
using UnityEngine;

public class Novelty : MonoBehaviour
{
    public ParticleSystem ps;
    public void Activate(bool withParticles = false)
    {
        gameObject.SetActive(true);
        if (withParticles)
        {
            ps.gameObject.SetActive(true);
        }
    }
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
