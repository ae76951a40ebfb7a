/*
 * Connects UI events to a GenericOption: click and submit call ChangeValue, select reports to
 * SelectedThis, and moves search for the next active selectable. The option is enabled and
 * disabled together with this component. On click, a key binding option first stops any key
 * capture still listening, and cancel does not close the menu while that binding is listening.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UpdateValueGeneric : MonoBehaviour, ISubmitHandler, ISelectHandler, ICancelHandler, IPointerClickHandler, IMoveHandler
{
	public GenericOption myGameOption;

    void OnEnable()
    {
        if (myGameOption.enabled != true)
            myGameOption.enabled = true;
    }

    void OnDisable()
    {
        if (myGameOption.enabled == true)
            myGameOption.enabled = false;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (myGameOption is KeyBindingOption)
        {
            if(KeyBindingOption.listeningKey == null)
            {
                myGameOption.ChangeValue();
            }
            else
            {
                // A pending key capture, from this option or another, is stopped before this
                // option's ChangeValue.
                KeyBindingOption.ForceStopListening();
                myGameOption.ChangeValue();
            }   
        }
        else
            myGameOption.ChangeValue();
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        myGameOption.SelectedThis();
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        myGameOption.ChangeValue();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        if (myGameOption is KeyBindingOption)
        {
            man.menuManager.PlayCancelSound();
            // While this binding listens, cancel only plays the sound and the options screen stays
            // open; other option types close it without the sound.
            if (((KeyBindingOption)myGameOption).IsListening() == false)
            {
                man.menuManager.ShowOptions(false);
            }
        }
        else
        {
            man.menuManager.ShowOptions(false);
        }
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        FindNextSelectable(myGameOption.myselectable, eventData.moveDir);
    }

    /// <summary>
    /// Walks in one direction: an inactive neighbor is skipped by searching on from it, and the
    /// first active one is selected with the highlight sound. If the walk runs out of neighbors,
    /// nothing happens.
    /// </summary>
    void FindNextSelectable(Selectable selectable, MoveDirection dir)
    {
        Selectable select = null;

        switch (dir)
        {
            case (MoveDirection.Up):
                select = selectable.FindSelectableOnUp();
                break;
            case (MoveDirection.Down):
                select = selectable.FindSelectableOnDown();
                break;
            case (MoveDirection.Left):
                select = selectable.FindSelectableOnLeft();
                break;
            case (MoveDirection.Right):
                select = selectable.FindSelectableOnRight();
                break;
        }

        if (select != null)
        {
            if (select.gameObject.activeInHierarchy == false)
            {
                FindNextSelectable(select, dir);
            }
            else
            {
                man.menuManager.PlayHighlightSound();
                select.Select();
            }
        }

    }
}
