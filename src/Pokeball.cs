/*
 * A ball that hops every 3 seconds until a click or the ClickedButtonOpenPokeball event opens it.
 * Opening runs a scripted timeline: two wobbles, a slash effect with a third wobble, and a scale
 * burst. It then fires OpenedPokeball and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class Pokeball : MonoBehaviour
{
    public Transform pokeballModel;
    private bool isOpened;

    void Start()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.SetLoops(-1);
        sequence.AppendInterval(3f);
        sequence.Append(pokeballModel.DOLocalJump(pokeballModel.localPosition, 100, 1, 0.25f));
        sequence.AppendCallback(() => Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.jumpSound));
    }

    void OnEnable()
    {
        EventManager.StartListening("ClickedButtonOpenPokeball", OpenPokeball);
    }

    void OnDisable()
    {
        EventManager.StopListening("ClickedButtonOpenPokeball", OpenPokeball);
    }

    void OnMouseDown()
    {
        if (!isOpened)
        {
            OpenPokeball();
            isOpened = true;
        }
    }

    public void OpenPokeball()
    {
        if (isOpened)
        {
            return;
        }
        isOpened = true;
        // Kills every active DOTween tween in the scene, not only this object's, including the
        // looping hop from Start.
        DOTween.KillAll();
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() => EventManager.TriggerEvent("TouchedPokeball"));
        sequence.AppendInterval(1f);
        sequence.AppendCallback(() => Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.punchSound));
        sequence.Append(pokeballModel.DOPunchRotation(new Vector3(-10f, 20f, 10f), 0.5f));
        sequence.AppendInterval(2f);
        sequence.AppendCallback(() => Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.punchSound));
        sequence.Append(pokeballModel.DOPunchRotation(new Vector3(10f, -20f, -10f), 0.5f));
        sequence.AppendInterval(2f);

        sequence.AppendCallback(() =>
        {
            // Show slash bar
            GameObject slashBar = Instantiate(Singleton<UIManager>.Instance.slashParticlePrefab);
            slashBar.transform.parent = this.transform;
            slashBar.transform.localPosition = new Vector3(0f, 100f, 0f);
            slashBar.transform.localRotation = Quaternion.identity;
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.powerUpSound);
        });
        // Join runs the third wobble alongside the previous callback, so it starts together with
        // the slash bar.
        sequence.Join(pokeballModel.DOPunchRotation(new Vector3(10f, -20f, -10f), 0.5f));

        // Timeline from opening: the event fires at 0, wobbles at 1 and 3.5 seconds, the slash at
        // 6 and the burst at 8.5. OpenedPokeball and the destroy follow at 8.6.
        sequence.AppendInterval(2f);
        sequence.Append(pokeballModel.DOPunchScale(new Vector3(300f, 300f, 300f), 0.1f, 20, 1f));
        sequence.AppendCallback(() => EventManager.TriggerEvent("OpenedPokeball"));        
        sequence.AppendCallback(() => Destroy(this.gameObject));
    }

   
   

}
