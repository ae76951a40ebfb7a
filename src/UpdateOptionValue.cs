/*
 * Turns UI input on an option entry into changes of its GameOption, where next sets whether an
 * action steps the value forward or back. Hovering or selecting marks the entry Selected. A
 * pointer release applies a change, and so does submit for a BoolOption. Left and right step the
 * value in place, while up and down hand focus to the neighboring entry and clear Selected. Cancel
 * closes the options screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UpdateOptionValue : Selectable, ISubmitHandler, ISelectHandler, IPointerEnterHandler, IDeselectHandler, IMoveHandler, ICancelHandler, IPointerDownHandler, IPointerUpHandler
{
    public bool next;
    public GameOption myGameOption;

    public bool TriggerChangeValue;

	private bool selected;
    /// <summary>
    /// False only between a pointer press and its release on a selected entry, so a submit arriving
    /// in that gap changes nothing.
    /// </summary>
    private bool clicked = true;

	public bool Selected
	{
		get { return selected; }
		set
		{
			selected = value;
		}
	}

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        // Hover selects the entry without changing its value.
        Select(false);
    }


    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (Selected)
        {
            clicked = false;
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (Selected)
        {
            clicked = true;
            DoAction();
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        // With TriggerChangeValue set, merely selecting the entry changes and applies the value.
        Select(TriggerChangeValue);
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        // Submit first ends any pending key rebinding; after that, only a BoolOption is changed by
        // submit.
        if(KeyBindingOption.listeningKey != null)
        {
            KeyBindingOption.StopListening();
        }

        if(myGameOption is BoolOption)
        {
            DoAction();
        }
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        man.menuManager.PlayCancelSound();
        man.menuManager.ShowOptions(false);
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        Selectable selectable = FindSelectable(eventData.moveVector);

        // Moves are ignored until the entry is Selected.
        if (Selected)
        {

            switch (eventData.moveDir)
            {
                case (MoveDirection.Up):
                    if (navigation.selectOnUp != null)
                    {
                        // An inactive neighbor blocks the move; otherwise Selected is cleared
                        // before the neighbor is selected.
                        if (navigation.selectOnUp.gameObject.activeInHierarchy == true)
                        {
                            man.menuManager.PlayHighlightSound();

                            Selected = false;

                            man.preventNullUISelection.SelectWhenAllowed(navigation.selectOnUp);
                        }
                    }
                    break;

                case (MoveDirection.Down):
                    if (navigation.selectOnDown != null)
                    {
                        if (navigation.selectOnDown.gameObject.activeInHierarchy == true)
                        {
                            man.menuManager.PlayHighlightSound();

                            Selected = false;

                            man.preventNullUISelection.SelectWhenAllowed(navigation.selectOnDown);
                        }
                    }
                    break;

                case (MoveDirection.Left):
                    // Left and right call ChangeValue, not the ChangeValueAndApply used by clicks
                    // and submit, and CanChangeValue decides whether that direction is allowed.
                    if (myGameOption.CanChangeValue(eventData.moveDir))
                    {
                        man.menuManager.PlayHighlightSound();
                        myGameOption.ChangeValue(false);
                    }
                    break;

                case (MoveDirection.Right):
                    if (myGameOption.CanChangeValue(eventData.moveDir))
                    {
                        man.menuManager.PlayHighlightSound();
                        myGameOption.ChangeValue(true);
                    }
                    break;
            }
        }
    }

    public void Select(bool trigger)
    {
        if (trigger)
        {
            myGameOption.ChangeValueAndApply(next);
        }

        myGameOption.SelectedThis();

        Selected = true;
    }

    void DoAction()
    {
        if (clicked)
        {
            myGameOption.ChangeValueAndApply(next);
        }
    }
}
