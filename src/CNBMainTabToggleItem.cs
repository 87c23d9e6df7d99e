/*
 * Each main-tab toggle swaps its icon sprite and shows or hides its background when its state
 * changes, and pages the main view to its own pageIndex when turned on. A "ChangeMainTab"
 * notification whose data holds a matching "pageIndex" turns the toggle on from code.
 */
using CNBUtil;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CNBMainTabToggleItem : MonoBehaviour {

    private Image image;
    private Image bg;
    private Toggle toggle;

    [SerializeField]
    private Sprite on;
    [SerializeField]
    private Sprite off;

    [SerializeField]
    private int pageIndex;




    private void Awake()
    {
        toggle=GetComponent<Toggle>();
        bg = GetComponent<Image>();
        // The icon Image is expected on the first child; the background Image sits on the same
        // object as the Toggle.
        image = transform.GetChild(0).GetComponent<Image>();
    }

    void Start () {
        // Added in Start, after Awake has cached the toggle and both images that the handler uses.
        toggle.onValueChanged.AddListener((value) =>
        {
            OnToggleClick(toggle, value);
        });
        NotificationCenter.DefaultCenter.AddObserver(this, "ChangeMainTab");

    }

    private void OnDestroy()
    {
        NotificationCenter.DefaultCenter.RemoveObserver(this, "ChangeMainTab");
    }

    void ChangeMainTab(NotificationCenter.Notification notification)
    {
        Hashtable data = notification.data;
        if(data != null && data.ContainsKey("pageIndex"))
        {
            // The value is unboxed, so it has to be stored as an int; any other boxed type throws
            // InvalidCastException.
            if(pageIndex == (int)data["pageIndex"])
            {
                // Turning it on turns the group's other tabs off and runs the listener, which
                // updates the sprite and the page.
                toggle.isOn = true;
                
            }
        }
    }

    public void OnToggleClick(Toggle toggle,bool value)
    {
        image.sprite = value ? on : off;
        bg.enabled = value;
        // Only the toggle being turned on pages the view; the one being turned off just swaps its
        // visuals.
        if(value)
        {
            MonoSingleton<CNBPageView>.Instance.pageTo(pageIndex);
        }
        
    }
}
