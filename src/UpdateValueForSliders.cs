/*
 * Forwards UI events on a slider entry to its SliderOption. Left and right step the slider through
 * ForceStep when the option allows it. Up and down only play the highlight sound when a neighbor
 * exists, and a pointer release makes the option recalculate its value. Cancel closes the options
 * screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class UpdateValueForSliders : MonoBehaviour, ISelectHandler, ICancelHandler, ISubmitHandler, IMoveHandler, IPointerUpHandler
{
    public bool next;
	public SliderOption myGameOption;
    /// <summary>
    /// Static, so one handle is shared by every instance of this component.
    /// </summary>
    static Coroutine coroutine;

    public bool triggerChangeValue;

    public RectTransform optionRect;

    void OnEnable()
    {
        if (myGameOption != null)
        {
            // The option starts each enable unhighlighted.
            myGameOption.SetHighlighted(false,false);
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        // With triggerChangeValue set, selecting steps the value forward once.
        if (triggerChangeValue)
            Submit();

        myGameOption.SelectedThis();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        man.menuManager.PlayCancelSound();
        man.menuManager.ShowOptions(false);
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case (MoveDirection.Up):
                // This handler only plays the sound; it does not move the selection itself.
                if (myGameOption.myselectable.FindSelectableOnUp() != null)
                {
                    man.menuManager.PlayHighlightSound();
                }
                break;
            case (MoveDirection.Down):
                if (myGameOption.myselectable.FindSelectableOnDown() != null)
                {
                    man.menuManager.PlayHighlightSound();
                }
                break;

            case (MoveDirection.Left):
                if (myGameOption.CanChangeValue(eventData.moveDir))
                {
                    man.menuManager.PlayHighlightSound();
                    myGameOption.ForceStep(false);
                }
                break;

            case (MoveDirection.Right):
                if (myGameOption.CanChangeValue(eventData.moveDir))
                {
                    man.menuManager.PlayHighlightSound();
                    myGameOption.ForceStep(true);
                }
                break;
        }
    }

    public void Select()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }

    

    IEnumerator ReturnControlToOption()
    {
        // Waits one frame before moving the selection back to the option's object, then clears the
        // shared handle.
        yield return null;

        EventSystem.current.SetSelectedGameObject(myGameOption.gameObject);
        coroutine = null;
    }

 
    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {

    }

    void Submit()
    {
        myGameOption.ChangeValue(true);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        myGameOption.RecalculateValue();
    }

}
