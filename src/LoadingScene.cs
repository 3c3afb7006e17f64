using UnityEngine;
using DG.Tweening;

public class LoadingScene : MonoBehaviour {

    public Transform logo;

	// Use this for initialization
	void Start () {
        float animLogoDelay = 2f;

        logo.DOLocalMoveY(16, animLogoDelay).SetEase(Ease.InOutElastic).From().OnComplete(() => {
            GetComponent<SceneLoader>().SwitchToScene(1);
        });
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
