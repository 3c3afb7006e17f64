/*
 * A falling gift box with a random material. On its first collision it drops its Rigidbody, shows
 * the free-gift UI and starts a looping hop. A click or the ClickedButtonGiftBox event opens it
 * once: it shakes and bursts, reports the coin reward through OpenedGiftBox, then destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class GiftBox : MonoBehaviour
{
    public GameObject giftBoxModel;
    public Material[] boxMaterials;

    public int numRewardedCoins = 100;

    private bool isTouchedGround;
    private bool isOpened;
    private Sequence jumpSequence;

    void Start()
    {
        Material randMat = boxMaterials[Random.Range(0, boxMaterials.Length)];
        giftBoxModel.GetComponent<MeshRenderer>().material = randMat;
    }

    void OnEnable()
    {
        EventManager.StartListening("ClickedButtonGiftBox", OpenGiftBox);
    }

    void OnDisable()
    {
        EventManager.StopListening("ClickedButtonGiftBox", OpenGiftBox);
    }

    void OnCollisionEnter(Collision myCollision)
    {
        // Removing the Rigidbody ends physics after the first contact. The flag keeps the UI
        // prompt and the hop loop from starting again on later collisions.
        Destroy(GetComponent<Rigidbody>());
        if (!isTouchedGround)
        {
            Singleton<UIManager>.Instance.ShowFreeGift();
            Sequence sequence = DOTween.Sequence();
            // A loop count of -1 repeats forever. Each cycle waits 3 seconds, then does one
            // 0.2-second hop in place with a jump sound.
            sequence.SetLoops(-1);
            sequence.AppendInterval(3f);
            sequence.Append(transform.DOLocalJump(transform.localPosition, 1f, 1, 0.2f));
            sequence.AppendCallback(() => Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.jumpSound));
            isTouchedGround = true;
            jumpSequence = sequence;
        }
    }

    void OnDestroy()
    {
        jumpSequence.Kill();
    }

    void OnMouseDown()
    {
        if (!isOpened && isTouchedGround)
        {
            OpenGiftBox();
            isOpened = true;
        }
    }

    public void OpenGiftBox()
    {
        if (isOpened)
        {
            return;
        }
        // Set before the sequence starts, so the click and the button event cannot both start an
        // opening.
        isOpened = true;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() => EventManager.TriggerEvent("TouchedGiftBox"));
        sequence.AppendCallback(() => Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.shakeSound));
        sequence.Append(transform.DOShakeRotation(2f, 20f, 60, 10f));
        sequence.Append(transform.DOPunchScale(new Vector3(3f, 3f, 3f), 0.1f, 20, 1f));
        sequence.AppendCallback(() => { 
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.boomSound);
            EventManager.TriggerEvent("OpenedGiftBox", numRewardedCoins);
        });
        sequence.AppendCallback(() => Destroy(this.gameObject));
    }
}
