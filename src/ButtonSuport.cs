/*
 * Relays button events up the transform hierarchy and provides static helpers for finding named UI
 * components, testing whether a single touch lands on UI, toggling a UI root's children and
 * setting button sound volume. OnClick and OnActivate climb from the parent, message every
 * ancestor tagged "UI Root", and stop at the first one tagged "Scene Root". IsTouchHit climbs the
 * same way to find its scene root before casting rays through that root's UI cameras. The helpers
 * are static and keep no state.
 */
using UnityEngine;

public class ButtonSuport : MonoBehaviour
{
    /// <summary>
    /// Payload for the OnActivate message, because SendMessage carries one argument; it pairs this
    /// object's name with the new state.
    /// </summary>
    public struct Activate
    {
        public string name;
        public bool isActive;
    }

    void Start()
    {

    }

    /// <summary>
    /// UI roots below a scene root get the message first and the climb goes on, so for button → UI
    /// Root → Scene Root both roots receive "OnButtonClicked" with this GameObject's name. With no
    /// Scene Root ancestor the loop runs to the top. DontRequireReceiver keeps a root without a
    /// handler from raising an error.
    /// </summary>
    void OnClick()
    {
        // ＵＩルートを探してメッセージを送る
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            if (t.tag == "UI Root")
            {
                if (t.gameObject != null)
                {
                    t.gameObject.SendMessage("OnButtonClicked", name, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (t.tag == "Scene Root")
            {
                if (t.gameObject != null)
                {
                    t.gameObject.SendMessage("OnButtonClicked", name, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same climb as OnClick, but it sends an Activate value so receivers learn which button
    /// changed and to which state.
    /// </summary>
    void OnActivate(bool isActive)
    {
        // ＵＩルートを探してメッセージを送る
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            if (t.tag == "UI Root")
            {
                if (t.gameObject != null)
                {
                    Activate activate;
                    activate.name = name;
                    activate.isActive = isActive;
                    t.gameObject.SendMessage("OnActivate", activate, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (t.tag == "Scene Root")
            {
                if (t.gameObject != null)
                {
                    Activate activate;
                    activate.name = name;
                    activate.isActive = isActive;
                    t.gameObject.SendMessage("OnActivate", activate, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Searches parentObject itself and its descendants, active ones only under
    /// GetComponentsInChildren's default. It returns the first component whose GameObject name
    /// equals targetName exactly, or null when none matches. With duplicate names, the first in the
    /// returned order wins.
    /// </summary>
    public static Type GetUI<Type>(GameObject parentObject, string targetName) where Type : MonoBehaviour
    {
        Type[] children = parentObject.GetComponentsInChildren<Type>();
        foreach (Type child in children)
        {
            if (child == null)
            {
                continue;
            }

            if (child.name == targetName)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// True when the single touch's ray, through any UI camera under the target's nearest "Scene
    /// Root" (the target itself included), hits an "AdArea" collider or any collider outside a
    /// "Score Panel" ancestor. Inside the panel, a hit counts only when the same camera's ray meets
    /// both "scoreCollider" and another collider. scoreCollider alone gives false; scoreCollider
    /// plus a panel button gives true. Zero or several touches give false.
    /// </summary>
    public static bool IsTouchHit(GameObject targetObject)
    {
        if (targetObject == null)
        {
            return false;
        }

        Transform sceneRoot = targetObject.transform;
        for (; sceneRoot != null; sceneRoot = sceneRoot.parent)
        {
            if (sceneRoot.tag == "Scene Root" && sceneRoot.gameObject != null)
            {
                break;
            }
        }

        if (sceneRoot == null)
        {
            return false;
        }

        if (Input.touchCount == 1)
        {
            UICamera[] uiCameras = sceneRoot.GetComponentsInChildren<UICamera>();
            foreach (UICamera uiCamera in uiCameras)
            {
                if (uiCamera == null)
                {
                    continue;
                }

                Camera cam = uiCamera.GetComponent<Camera>();
                if (cam == null)
                {
                    continue;
                }

                // The screen point comes from Input.mousePosition, not from the touch record.
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);

                bool haveScoreCollider = false;
                bool haveOtherCollider = false;
                RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.name == "AdArea")
                    {
                        return true;
                    }

                    Transform t = hit.collider.transform;
                    for (; t != null; t = t.parent)
                    {
                        if (t.name == "Score Panel")
                        {
                            break;
                        }
                    }

                    if (t != null)
                    {
                        if (hit.collider.name == "scoreCollider")
                        {
                            haveScoreCollider = true;
                        }
                        else
                        {
                            haveOtherCollider = true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                if (haveScoreCollider && haveOtherCollider)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets each direct child of the first UIRoot found under targetObject to flag. The
    /// activeInHierarchy check skips children already in that state.
    /// </summary>
    public static void SetUIActive(GameObject targetObject, bool flag)
    {
        UIRoot ui = targetObject.GetComponentInChildren<UIRoot>();
        if (ui != null && ui.transform.childCount > 0)
        {
            for (int i = 0; i < ui.transform.childCount; i++)
            {
                if (ui.transform.GetChild(i).gameObject.activeInHierarchy != flag)
                {
                    ui.transform.GetChild(i).gameObject.SetActive(flag);
                }
            }
        }
    }

    /// <summary>
    /// Reaches only the UIButtonSound objects that FindObjectsOfType returns, which are active
    /// ones; buttons created or enabled later keep their old volume.
    /// </summary>
    public static void SetSEVolume(float value)
    {
        Component[] sounds = (Component[])FindObjectsOfType(typeof(UIButtonSound));
        foreach (UIButtonSound sound in sounds)
        {
            sound.volume = value;
        }
    }
}
