/*
 * Lets quick taps on items inside a ScrollRect still act as clicks. OnBeginDrag remembers the
 * ToolIconButton under the press. If the drag lasted under 0.1 s and barely moved, OnEndDrag
 * forwards a click to that button and to its UITouchScale. The scroll axis read in Start is
 * switched back on at each drag end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalneTor
{
    [RequireComponent(typeof(ScrollRect))]
    public class SidebarKit : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler, UnityEngine.EventSystems.IDragHandler
    {
        public delegate bool ClickItemHandler(GameObject item, int index);

        private ScrollRect scroll;
        private RectTransform rtContent;
        private GameObject layoutGroup;

        private bool dragging = false;
        private bool isVertical;

        private float durationTime = 0;

        ToolIconButton button;
        /// <summary>
        /// Exposes the button captured by OnBeginDrag; setting it changes what OnEndDrag forwards.
        /// </summary>
        public ToolIconButton selectedButton {
            get {
                return button;
            }
            set {
                button = value;
            }
        }

        void Start()
        {
            scroll = GetComponent<ScrollRect>();
            isVertical = scroll.vertical;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Cleared first so that a drag not started on a ToolIconButton forwards nothing.
            button = null;
            if(eventData.pointerPress)
            {
                button = eventData.pointerPress.GetComponent<ToolIconButton>();
            }

            durationTime = Time.realtimeSinceStartup;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float dtTime = Time.realtimeSinceStartup - durationTime;
            if(dtTime < 0.1f)//拖动的时间非常短默认为点击操作，不需要调到drag里面处理
            {
                bool isClickEvent = false;
                float isClickDistance = 15f;
                // A drag counts as a click if the total offset is under 15 px, or if the offset
                // across the scroll axis is under 30 px. In a vertical list, (10, 40) counts
                // because |x| is 10, while (40, 10) does not.
                Vector2 offSetVec2 = eventData.position - eventData.pressPosition;
                //如果偏移是一个点的话视为点击
                if(Vector2.Distance(Vector2.zero, offSetVec2) < isClickDistance)
                {
                    isClickEvent = true;
                }
                else if(isVertical)
                {
                    if (Mathf.Abs(offSetVec2.x) < isClickDistance * 2.0f)
                    {
                        isClickEvent = true;
                    }
                }
                else 
                {
                    
                    if (Mathf.Abs(offSetVec2.y) < isClickDistance * 2.0f)
                    {
                        isClickEvent = true;
                    }
                }
                
                if(isClickEvent)
                {
                    OnSelectButton(eventData);
                }
                
            }
            //reback
            if(isVertical)
            {
                scroll.vertical = true;
            }
            else
            {
                scroll.horizontal = true;
            } 
            durationTime = Time.realtimeSinceStartup;
        }

        public void OnDrag(PointerEventData eventData)
        {
            dragging = true;
        }

        private void OnSelectButton(PointerEventData eventData)
        {
            // The button's own handler runs first, then its press-scale effect if it has one.
            if(null != button)
            {
                button.OnPointerClick(eventData);
                UITouchScale buttonScale = button.GetComponent<UITouchScale>();//执行点击的效果
                if(buttonScale)
                {
                    buttonScale.OnPointerClick(eventData);
                }
            }
        }
    }
}
