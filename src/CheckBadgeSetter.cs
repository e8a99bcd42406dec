/*
 * Puts a badge instance on this button and locks the button while the badge exists. Disabling the
 * object removes the badge and unlocks the button. Ticking isSwitchForDebug in the inspector
 * toggles the badge once.
 */
using UnityEngine;
using Jallavik.Utils;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CheckBadgeSetter : BaseMonoBehaviour
{
    [SerializeField]
    GameObject badgePrefab;

    [SerializeField]
    bool isSwitchForDebug = false;

    GameObject badgeInstance;

    private void Update()
    {
        if(isSwitchForDebug)
        {
            if(badgeInstance == null)
            {
                SetBadge();
            }
            else
            {
                DeleteInstance();
            }

            // Reset so that the toggle fires once per tick.
            isSwitchForDebug = false;
        }
    }

    public void SetBadge()
    {
        if (badgePrefab != null)
        {
			badgeInstance = Instantiate(badgePrefab);
			badgeInstance.transform.SetParent(transform, false);
		}

        SetInteractable(false);
    }

    /// <summary>
    /// An existing badge forces the button off, whatever argument is passed.
    /// </summary>
    public void SetInteractable(bool isInteractable)
    {
        Button button = GetComponent<Button>();
        if (badgeInstance != null)
        {
            button.interactable = false;
            return;
        }

        button.interactable = isInteractable;
    }

    void DeleteInstance()
    {
        Destroy(badgeInstance);
        badgeInstance = null;
        SetInteractable(true);
    }

    /// <summary>
    /// Leaves the button badge-free and clickable for the next enable.
    /// </summary>
    public void OnDisable()
    {
		DeleteInstance();
    }

}
