/*
 * Sends a NoDictionaryOption its ChangeValue call with the accept flag on a click, or on select
 * when triggerChangeValue is set; cancel closes the options screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UpdateValueNoDictionary : MonoBehaviour, ISelectHandler, IDeselectHandler, ICancelHandler, IPointerClickHandler
{
    public bool accept;
	public NoDictionaryOption myGameOption;

    public bool triggerChangeValue;

    void OnEnable()
    {
        if (myGameOption != null)
        {
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        if (triggerChangeValue)
            myGameOption.ChangeValue(accept);
    }

    IEnumerator ReturnControlToOption()
    {
        // Waits one frame before handing the selection back to the option's object.
        yield return null;

        EventSystem.current.SetSelectedGameObject(myGameOption.gameObject);
    }

    public void Select()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {

    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        man.menuManager.ShowOptions(false);
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        myGameOption.ChangeValue(accept);
    }


}
