/*
 * Returns its object to ParticlePool duration seconds after each enable; Kill returns it at once.
 * Init stops any earlier countdown, so enabling the object again restarts the wait.
 */
using System.Collections;
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour, IDynamicGroupElement {
    public float duration;

    private void OnEnable() {
        Init();
    }

    void Init()
    {
        StopAllCoroutines();
        StartCoroutine(RecycleParticle());
    }

    IEnumerator RecycleParticle()
    {
        yield return new WaitForSeconds(duration);

        ParticlePool.Instance.RecycleFx(gameObject);
    }

    public void Kill()
    {
        StopAllCoroutines();

        ParticlePool.Instance.RecycleFx(gameObject);
    }
}
