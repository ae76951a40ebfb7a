// Stand-in for the engine's UI (UnityEngine.UI): nothing is drawn; the components keep their state
// and selectables navigate along their explicit navigation.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's UI, nothing is drawn, Selectable moves only along its four explicit links
    /// with no automatic neighbour search, and Slider only clamps its value, with no whole-number
    /// mode or change event.
    /// </summary>
    public class RawImage : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }

    public struct Navigation
    {
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
    }

    public class Selectable : MonoBehaviour
    {
        public Navigation navigation;

        public virtual void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        /// <summary>
        /// The explicit neighbour on the direction's main axis.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            if (dir.x == 0 && dir.y == 0)
                return null;
            if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                return dir.x > 0 ? FindSelectableOnRight() : FindSelectableOnLeft();
            return dir.y > 0 ? FindSelectableOnUp() : FindSelectableOnDown();
        }

        public Selectable FindSelectableOnUp()
        {
            return navigation.selectOnUp;
        }

        public Selectable FindSelectableOnDown()
        {
            return navigation.selectOnDown;
        }

        public Selectable FindSelectableOnLeft()
        {
            return navigation.selectOnLeft;
        }

        public Selectable FindSelectableOnRight()
        {
            return navigation.selectOnRight;
        }
    }

    public class Slider : Selectable
    {
        private float sliderValue;

        public float minValue = 0f;
        public float maxValue = 1f;

        public float value
        {
            get { return sliderValue; }
            set { sliderValue = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
