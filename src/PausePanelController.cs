/*
 * Handles the pause panel. The options button opens the options panel with a click sound, and
 * tapping to resume closes the pause panel through UIManager and logs a message. Update casts a
 * ray from the camera whenever a touch begins or Fire1 is pressed, and compares the hit object's
 * name with this panel's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class PausePanelController : MonoBehaviour
{
    public void OnButtonOptions()
    {
        Singleton<UIManager>.Instance.ShowOptions();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnTapToResume()
    {
        Singleton<UIManager>.Instance.ClosePause();
        Debug.Log("Playing Screen");
    }

    void Update()
    {

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.gameObject.name == gameObject.name)
                    {

                    }
                }
            }
        }


        if (Input.GetButtonDown("Fire1"))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.name == gameObject.name)
                {

                }
            }
        }
    }
}
