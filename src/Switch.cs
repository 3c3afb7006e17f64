/*
 * A floor switch pressed by the player or a wood box. Entering lowers its button and base and
 * removes the target marker particle. Leaving raises them and spawns a new marker. Both play a
 * sound.
 */
using UnityEngine;
using DG.Tweening;

public class Switch : MonoBehaviour
{
    public Transform switchBase;
    public Transform switchButton;

    private GameObject switchParticle;

    void Awake()   
    {
        switchParticle = Instantiate(Singleton<UIManager>.Instance.targetLocationParticlePrefab);
        switchParticle.transform.parent = this.transform;
        switchParticle.transform.localPosition = Vector3.zero;
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "WoodBox")
        {
            PushDown();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" || other.tag == "WoodBox")
        {
            ReleaseUp();
        }
    }

    void PushDown()
    {
        float squash = 0.05f;
        // With squash 0.05, the button sits at -0.298 and the base at -0.099 on local y.
        switchButton.localPosition = new Vector3(0, (-6f * squash) + 0.002f, 0f);
        switchBase.localPosition = new Vector3(0, -2f * squash + 0.001f, 0f);

        Destroy(switchParticle);

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.pickupCoinSound);
    }

    void ReleaseUp()
    {
        switchBase.localPosition = Vector3.zero;
        switchButton.localPosition = Vector3.zero;

        // Destroying the old marker first keeps a single marker child when a press did not already
        // remove it.
        Destroy(switchParticle);
        switchParticle = Instantiate(Singleton<UIManager>.Instance.targetLocationParticlePrefab);
        switchParticle.transform.parent = this.transform;
        switchParticle.transform.localPosition = Vector3.zero;

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.pickupCoinSound);
    }

}
