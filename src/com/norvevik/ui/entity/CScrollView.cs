/*
 * A drag-driven scroll view that moves content.anchoredPosition inside a limit rect measured from
 * the children's bounds in viewport space. Inside the limits a drag moves content one to one; past
 * them it meets growing resistance, up to 35% of the viewport size. OnDrag records pointer
 * velocity and which edge is crossed. OnEndDrag turns the last pointer delta into a glide time and
 * a target clamped to the limits. LateUpdate then SmoothDamps toward that target, or back to the
 * crossed edge, until within 0.001. Scrollbars show position over range, and a guard flag keeps
 * their callbacks from moving content again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace com.norvevik.ui.entity
{
    public class CScrollView : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Fraction of the viewport size content may be dragged past a limit; with a 400-wide
        /// viewport, resistance reaches zero 140 units past the edge.
        /// </summary>
        private const float OutsideRatio = 0.35f;

        public RectTransform viewport;
        public RectTransform content;
        public bool horizontal;
        public bool vertical = true;
        public Scrollbar horizontalScrollBar;
        public Scrollbar verticalScrollBar;

        /// <summary>
        /// Last pointer position in viewport local space; each OnDrag measures its step from here
        /// and then overwrites it.
        /// </summary>
        private Vector2 mPointerDragLocalCursor = new Vector2();
        /// <summary>
        /// Pointer speed in local units per second from the latest drag step; OnEndDrag multiplies
        /// it by mFlickTime to get the glide distance.
        /// </summary>
        private Vector2 mVelocity = new Vector2();
        /// <summary>
        /// Per-axis glide time in seconds, used as SmoothDamp's smooth time in LateUpdate when that
        /// axis is not overscrolled.
        /// </summary>
        private Vector2 mFlickTime = new Vector2();
        /// <summary>
        /// Anchored position LateUpdate glides toward on axes that are not overscrolled; clamped
        /// into mLimitRect on enabled axes.
        /// </summary>
        private Vector2 mFlickTarget = new Vector2();
        /// <summary>
        /// True when no automatic motion is pending; LateUpdate only animates while this is false
        /// and no drag is active.
        /// </summary>
        private bool mIsMoveEnded = true;
        /// <summary>
        /// SmoothDamp smooth time for springing back from overscroll, separate from the glide time.
        /// </summary>
        private float mScrollBackTime = 0.2f;
        /// <summary>
        /// Scroll range of content.anchoredPosition; x and y stay 0, so each axis runs from 0 to
        /// width or height, and a zero size pulls that axis back to 0 once motion settles.
        /// </summary>
        private Rect mLimitRect = new Rect(0, 0, 0, 0);

        // 超出边界值  横向
        private float mOutsideHorizontal = 0;
        // 超出边界值 纵向
        private float mOutsideVertical = 0;

        // 超出状态  1:正超出   0:未超出   -1:负超出
        private int mOutsideHorizontalState = 0;
        // 超出状态  1:正超出   0:未超出   -1:负超出
        private int mOutsideVerticalState = 0;

        /// <summary>
        /// Set by a left-button OnBeginDrag; while set, LateUpdate does not animate and
        /// ScrollToAnchoredPosition does nothing.
        /// </summary>
        private bool mOnDragging = false;

        /// <summary>
        /// SmoothDamp velocities carried between LateUpdate frames; reset to zero whenever a new
        /// glide starts.
        /// </summary>
        private float mSmoothHorizontal;
        private float mSmoothVertical;

        /// <summary>
        /// Time of the previous drag step; the gap to the next step is the divisor for mVelocity.
        /// </summary>
        private float mLastDragTime = 0;

        /// <summary>
        /// Raised while this code writes a scrollbar value, so the scrollbar's callback ignores
        /// that change instead of moving content again.
        /// </summary>
        private bool mHorizontalValueChanged;
        private bool mVerticalValueChanged;

        protected virtual void Awake()
        {
            // x，y重置为(0,0)
            if (content != null)
            {
                content.anchoredPosition = Vector2.zero;

                mLimitRect = new Rect(0, 0, 0, 0);

                // The overscroll allowance uses the viewport size at Awake; later viewport size
                // changes do not alter it.
                mOutsideHorizontal = OutsideRatio *viewport.rect.width;
                mOutsideVertical = OutsideRatio *viewport.rect.height;
            }
            // 注册横向滚动条值改变事件
            if (horizontalScrollBar != null)
            {
                horizontalScrollBar.onValueChanged.AddListener(OnHorizontalScrollBarValueChanged);
            }
            // 注册纵向滚动条值改变事件
            if (verticalScrollBar != null)
            {
                verticalScrollBar.onValueChanged.AddListener(OnVerticalScrollBarValueChanged);
            }
        }

        protected virtual IEnumerator Start()
        {
            // Measuring after the first frame's end lets children's rects reflect layout done
            // during that frame.
            yield return new WaitForEndOfFrame();
            RefreshContentRect();
        }

        /// <summary>
        /// 重置滚动控件
        /// </summary>
        public void Reset()
        {
            // 坐标归零
            content.anchoredPosition = Vector2.zero;

            // Stops any pending glide; LateUpdate will not move content until another drag end or
            // scroll call.
            mIsMoveEnded = true;
            // 重新获取范围
            RefreshContentRect();
        }

        /// <summary>
        /// 根据内容物计算滚动范围
        /// </summary>
        public void RefreshContentRect()
        {
			float xMin = 0;
			float yMin = 0;
			float xMax = 0;
			float yMax = 0;
			// GetComponentsInChildren returns content itself as element 0, so the bounds always
			// include content's own rect; inactive children are skipped by default.
			RectTransform[] recTsf = this.content.GetComponentsInChildren<RectTransform>();
			// Both branches compute the same bounding box; the second splits the walk at index 20,
			// and index 0 still seeds the bounds.
			if (recTsf.Length < 50)
			{
				for (int i = 0; i < recTsf.Length; i++)
				{
					RectTransform child = recTsf[i];
					Rect childRect = new Rect(child.rect);
					// The child's pivot is mapped into viewport space and added to the
					// pivot-relative rect offset, giving the child's box in viewport coordinates.
					Vector3 pos = viewport.InverseTransformPoint(child.position);
					childRect.x = childRect.x + pos.x;
					childRect.y = childRect.y + pos.y;

					// Text自适应字体后，实际渲染范围变了
					Text textComp = child.GetComponent<Text>();
					if (textComp != null)
					{
						// Text uses its preferred size, which can differ from its RectTransform;
						// the rect's x and y are kept.
						childRect.width = textComp.preferredWidth;
						childRect.height = textComp.preferredHeight;
					}
					// The first element seeds all four bounds; later ones only widen them.
					if (i == 0)
					{
						xMin = childRect.x;
						yMin = childRect.y;
						xMax = childRect.x + childRect.width;
						yMax = childRect.y + childRect.height;
					}
					else
					{
						if (xMin > childRect.x)
							xMin = childRect.x;
						if (yMin > childRect.y)
							yMin = childRect.y;
						if (xMax < (childRect.x + childRect.width))
							xMax = childRect.x + childRect.width;
						if (yMax < (childRect.y + childRect.height))
							yMax = childRect.y + childRect.height;
					}
				}
			}
			else
			{
				for (int i = 0; i < 20; i++)
				{
					RectTransform child = recTsf[i];
					Rect childRect = new Rect(child.rect);
					Vector3 pos = viewport.InverseTransformPoint(child.position);
					childRect.x = childRect.x + pos.x;
					childRect.y = childRect.y + pos.y;

					// Text自适应字体后，实际渲染范围变了
					Text textComp = child.GetComponent<Text>();
					if (textComp != null)
					{
						childRect.width = textComp.preferredWidth;
						childRect.height = textComp.preferredHeight;
					}
					if (i == 0)
					{
						xMin = childRect.x;
						yMin = childRect.y;
						xMax = childRect.x + childRect.width;
						yMax = childRect.y + childRect.height;
					}
					else
					{
						if (xMin > childRect.x)
							xMin = childRect.x;
						if (yMin > childRect.y)
							yMin = childRect.y;
						if (xMax < (childRect.x + childRect.width))
							xMax = childRect.x + childRect.width;
						if (yMax < (childRect.y + childRect.height))
							yMax = childRect.y + childRect.height;
					}
				}
				for (int i = 20; i < recTsf.Length; i++)
				{
					RectTransform child = recTsf[i];
					Rect childRect = new Rect(child.rect);
					Vector3 pos = viewport.InverseTransformPoint(child.position);
					childRect.x = childRect.x + pos.x;
					childRect.y = childRect.y + pos.y;

					// Text自适应字体后，实际渲染范围变了
					Text textComp = child.GetComponent<Text>();
					if (textComp != null)
					{
						childRect.width = textComp.preferredWidth;
						childRect.height = textComp.preferredHeight;
					}
					if (i == 0)
					{
						xMin = childRect.x;
						yMin = childRect.y;
						xMax = childRect.x + childRect.width;
						yMax = childRect.y + childRect.height;
					}
					else
					{
						if (xMin > childRect.x)
							xMin = childRect.x;
						if (yMin > childRect.y)
							yMin = childRect.y;
						if (xMax < (childRect.x + childRect.width))
							xMax = childRect.x + childRect.width;
						if (yMax < (childRect.y + childRect.height))
							yMax = childRect.y + childRect.height;
					}
				}
			}

            // A range is set only when content exceeds the viewport by more than 20 units: content
            // 1000 tall in a 600 viewport gives 400, but 615 gives 0.
            if (xMax - xMin > viewport.rect.width + 20)
                mLimitRect.width = xMax - xMin - viewport.rect.width;
            else
                mLimitRect.width = 0;

            if (yMax - yMin > viewport.rect.height + 20)
                mLimitRect.height = yMax - yMin - viewport.rect.height;
            else
                mLimitRect.height = 0;

            if (horizontalScrollBar != null)
            {
                // Thumb size is viewport over total length: 600 / (400 + 600) = 0.6; a zero range
                // gives 1.
                horizontalScrollBar.size = viewport.rect.width / (mLimitRect.width + viewport.rect.width);
            }

            if (verticalScrollBar != null)
            {
                verticalScrollBar.size = viewport.rect.height / (mLimitRect.height + viewport.rect.height);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!gameObject.activeSelf) return;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, eventData.position, eventData.pressEventCamera, out mPointerDragLocalCursor);
            // Clearing velocity and restarting the clock here means the glide uses only speeds
            // measured during this drag.
            mVelocity = Vector2.zero;

            mLastDragTime = Time.time;
            mOnDragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!gameObject.activeSelf)
                return;

            if (!mOnDragging)
                return;

            // Skips a second event in the same frame, whose zero elapsed time would make the
            // velocity a division by zero.
            if ((Time.time - mLastDragTime) == 0)
                return;

            Vector2 pointerCurLocalCursor;

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, eventData.position, eventData.pressEventCamera, out pointerCurLocalCursor))
            {
                // Losing the viewport plane ends the drag: OnEndDrag then returns early and starts
                // no new glide.
                mOnDragging = false;
                return;
            }

            Vector2 dragDistance = pointerCurLocalCursor - mPointerDragLocalCursor;

            // 获取速度
            mVelocity = dragDistance / (Time.time - mLastDragTime);
            mLastDragTime = Time.time;

            // Disabled axes are zeroed after velocity is taken; OnEndDrag gives them zero glide
            // time, so their velocity has no effect.
            if (!horizontal)
                dragDistance.x = 0;
            if (!vertical)
                dragDistance.y = 0;

            // 首先保存最后一次的坐标值
            mPointerDragLocalCursor = pointerCurLocalCursor;

            // 横向
            if (horizontal)
            {
                // 拖动已经超出左边界
                if (content.anchoredPosition.x < mLimitRect.x)
                {
                    // This state tells LateUpdate which limit to spring back to. It is recomputed
                    // while dragging and cleared by ScrollToAnchoredPosition.
                    mOutsideHorizontalState = -1;
                    // 拖动没有超出边值
                    if (content.anchoredPosition.x > (mLimitRect.x - mOutsideHorizontal) && dragDistance.x < 0)
                    {
                        // Resistance falls linearly with depth: with an allowance of 140, content
                        // 70 past the left limit gives (-70 + 140) / 140 = 0.5, halving a further
                        // leftward step; moving back toward the limit stays one to one.
                        dragDistance.x *= (content.anchoredPosition.x - mLimitRect.x + mOutsideHorizontal) / mOutsideHorizontal;
                    }
                    // 向左拖动
                    else if (dragDistance.x < 0)
                    {
                        dragDistance.x = 0;
                    }
                }
                // 拖动已经超出右边界
                else if (content.anchoredPosition.x > (mLimitRect.x + mLimitRect.width))
                {
                    mOutsideHorizontalState = 1;
                    // 拖动没有超出边值
                    if (content.anchoredPosition.x < (mLimitRect.x + mLimitRect.width + mOutsideHorizontal) && dragDistance.x > 0)
                    {
                        // Mirror of the left case, measured from the right limit mLimitRect.x +
                        // mLimitRect.width.
                        dragDistance.x *= (mLimitRect.x + mLimitRect.width + mOutsideHorizontal - content.anchoredPosition.x) / mOutsideHorizontal;
                    }
                    // 向右拖动
                    else if (dragDistance.x > 0)
                    {
                        dragDistance.x = 0;
                    }
                }
                else
                {
                    mOutsideHorizontalState = 0;
                }
            }

            // 纵向
            if (vertical)
            {
                // 已经超出下边界
                if (content.anchoredPosition.y < mLimitRect.y)
                {
                    // Same resistance rule as horizontal, using mOutsideVertical derived from the
                    // viewport height.
                    mOutsideVerticalState = -1;
                    // 拖动超出过下边界
                    if (content.anchoredPosition.y > (mLimitRect.y - mOutsideVertical) && dragDistance.y < 0)
                    {
                        dragDistance.y *= (content.anchoredPosition.y - mLimitRect.y + mOutsideVertical) / mOutsideVertical;
                    }
                    // 向下拖动
                    else if (dragDistance.y < 0)
                    {
                        dragDistance.y = 0;
                    }
                }
                // 已经超出上边界
                else if (content.anchoredPosition.y > (mLimitRect.y + mLimitRect.height))
                {
                    mOutsideVerticalState = 1;
                    // 拖动超出过上边界
                    if (content.anchoredPosition.y < (mLimitRect.y + mLimitRect.height + mOutsideVertical) && dragDistance.y > 0)
                    {
                        dragDistance.y *= (mLimitRect.y + mLimitRect.height + mOutsideVertical - content.anchoredPosition.y) / mOutsideVertical;
                    }
                    // 向上拖动
                    else if (dragDistance.y > 0)
                    {
                        dragDistance.y = 0;
                    }
                }
                else
                {
                    mOutsideVerticalState = 0;
                }
            }

            // The overscroll states describe the position before this step, so the step that first
            // crosses an edge leaves the state at 0 until the next OnDrag.
            content.anchoredPosition += dragDistance;

            // 横向
            if (horizontalScrollBar != null && mLimitRect.width > 0)
            {
                // The flag makes the callback fired by this assignment return without moving
                // content; the value is position over range, e.g. 200 / 400 = 0.5.
                mHorizontalValueChanged = true;
                float positionOfX = content.anchoredPosition.x / mLimitRect.width;
                horizontalScrollBar.value = positionOfX;
                mHorizontalValueChanged = false;
            }

            // 纵向
            if (verticalScrollBar != null && mLimitRect.height > 0)
            {
                mVerticalValueChanged = true;
                float positionOfY = content.anchoredPosition.y / mLimitRect.height;
                verticalScrollBar.value = positionOfY;
                mVerticalValueChanged = false;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!gameObject.activeSelf)
                return;

            if (!mOnDragging)
                return;

            // 赋值给intertia(滑行)
            mFlickTime = new Vector2(Mathf.Abs(eventData.delta.x), Mathf.Abs(eventData.delta.y));

            mOnDragging = false;

            // Deltas over 10 pixels become a glide time of delta / 100 seconds: a 30-pixel last
            // move gives 0.3 s, and the distance is velocity times that time.
            if (horizontal && mFlickTime.x > 10)
            {
                mFlickTime.x = mFlickTime.x / 100;
            }
            else
            {
                mFlickTime.x = 0;
            }
            if (vertical && mFlickTime.y > 10)
            {
                mFlickTime.y = mFlickTime.y / 100;
            }
            else
            {
                mFlickTime.y = 0;
            }
            // A glide also starts without a flick when an axis is overscrolled, so LateUpdate can
            // spring it back.
            if (mFlickTime.x > 0 || mFlickTime.y > 0 || mOutsideHorizontalState != 0 || mOutsideVerticalState != 0)
            {
                // 创建滚动距离
                mFlickTarget = new Vector2(mVelocity.x * mFlickTime.x, mVelocity.y * mFlickTime.y);
                // The flick distance is added to the current position to give an absolute target.
                mFlickTarget.x += content.anchoredPosition.x;
                mFlickTarget.y += content.anchoredPosition.y;

                // Clamping makes a glide stop at the limit rather than coasting into overscroll.
                if (horizontal)
                {
                    // 已经超出左边边界
                    if (mFlickTarget.x < mLimitRect.x)
                    {
                        mFlickTarget.x = mLimitRect.x;
                    }
                    // 已经超出右边边界
                    else if (mFlickTarget.x > (mLimitRect.x + mLimitRect.width))
                    {
                        mFlickTarget.x = mLimitRect.x + mLimitRect.width;
                    }
                }

                if (vertical)
                {
                    // 已经超出下边界
                    if (mFlickTarget.y < mLimitRect.y)
                    {
                        mFlickTarget.y = mLimitRect.y;
                    }
                    // 已经超出上边界
                    else if (mFlickTarget.y > (mLimitRect.y + mLimitRect.height))
                    {
                        mFlickTarget.y = mLimitRect.y + mLimitRect.height;
                    }
                }

                // Regardless of whether the mouse or finger leaves the area, the rolling is automatic
                mIsMoveEnded = false;
            }
            else
            {
                mIsMoveEnded = true;
            }

            // SmoothDamp starts each new motion from zero velocity.
            mSmoothHorizontal = 0;
            mSmoothVertical = 0;
        }

        /// <summary>
        /// Each frame while not dragging and motion is pending, moves each enabled axis by
        /// SmoothDamp toward its crossed edge, or toward mFlickTarget, and stops once every enabled
        /// axis is within 0.001 of its goal.
        /// </summary>
        protected virtual void LateUpdate() {
            if (!mOnDragging && !mIsMoveEnded) {
                Vector2 contentPos = content.anchoredPosition;

                bool isMoveEnd = true;
                // deltaValue is reused, but each axis tests it right after its own SmoothDamp, and
                // isMoveEnd is only ever cleared, so either axis still moving keeps motion going.
                float deltaValue = 0;

                if (horizontal) {
                    if (mOutsideHorizontalState == -1) {
                        // Spring-back uses the fixed mScrollBackTime, while glides use the
                        // per-axis mFlickTime.
                        contentPos.x = Mathf.SmoothDamp(content.anchoredPosition.x, mLimitRect.x, ref mSmoothHorizontal, mScrollBackTime);
                        deltaValue = mLimitRect.x - contentPos.x;
                    }
                    else if (mOutsideHorizontalState == 1) {
                        contentPos.x = Mathf.SmoothDamp(content.anchoredPosition.x, mLimitRect.x + mLimitRect.width, ref mSmoothHorizontal, mScrollBackTime);
                        deltaValue = mLimitRect.x + mLimitRect.width - contentPos.x;
                    }
                    else {
                        contentPos.x = Mathf.SmoothDamp(content.anchoredPosition.x, mFlickTarget.x, ref mSmoothHorizontal, mFlickTime.x);
                        deltaValue = mFlickTarget.x - contentPos.x;
                    }

                    if (deltaValue > 0.001f || deltaValue < -0.001f) {
                        isMoveEnd = false;
                    }
                }

                if (vertical) {
                    if (mOutsideVerticalState == -1) {
                        contentPos.y = Mathf.SmoothDamp(content.anchoredPosition.y, mLimitRect.y, ref mSmoothVertical, mScrollBackTime);
                        deltaValue = mLimitRect.y - contentPos.y;
                    }
                    else if (mOutsideVerticalState == 1) {
                        contentPos.y = Mathf.SmoothDamp(content.anchoredPosition.y, mLimitRect.y + mLimitRect.height, ref mSmoothVertical, mScrollBackTime);
                        deltaValue = mLimitRect.y + mLimitRect.height - contentPos.y;
                    }
                    else {
                        contentPos.y = Mathf.SmoothDamp(content.anchoredPosition.y, mFlickTarget.y, ref mSmoothVertical, mFlickTime.y);
                        deltaValue = mFlickTarget.y - contentPos.y;
                    }

                    if (deltaValue > 0.001f || deltaValue < -0.001f) {
                        isMoveEnd = false;
                    }
                }

                // Once true, LateUpdate stops working until another drag end or scroll call clears
                // it.
                mIsMoveEnded = isMoveEnd;

                content.anchoredPosition = contentPos;

                // 横向
                if (horizontalScrollBar != null && mLimitRect.width > 0) {
                    mHorizontalValueChanged = true;
                    float positionOfX = content.anchoredPosition.x / mLimitRect.width;
                    horizontalScrollBar.value = positionOfX;
                    mHorizontalValueChanged = false;
                }

                // 纵向
                if (verticalScrollBar != null && mLimitRect.height > 0) {
                    mVerticalValueChanged = true;
                    float positionOfY = content.anchoredPosition.y / mLimitRect.height;
                    verticalScrollBar.value = positionOfY;
                    mVerticalValueChanged = false;
                }
            }
        }

        /// <summary>
        /// 滚动到指定位置
        /// </summary>
        /// <param name="time">滚动用时</param>
        public void ScrollToAnchoredPosition(Vector2 pos, float time = 0.25f)
        {
            // With no range on either axis the call does nothing; during a drag it is ignored, not
            // queued.
            if (mLimitRect.width == 0 && mLimitRect.height == 0)
                return;

            if (!mOnDragging)
            {
                mIsMoveEnded = false;

                // 创建滚动距离
                mFlickTime = new Vector2(time, time);

                // LateUpdate skips disabled axes, so the values set for them here do not move
                // content; enabled axes are clamped, e.g. x 500 with width 400 becomes 400.
                if (!horizontal)
                {
                    pos.x = mLimitRect.x;
                    mFlickTime.x = 0;
                }
                else if(pos.x < mLimitRect.x)
                {
                    pos.x = mLimitRect.x;
                }
                else if (pos.x > mLimitRect.x + mLimitRect.width)
                {
                    pos.x = mLimitRect.x + mLimitRect.width;
                }

                if (!vertical)
                {
                    pos.y = mLimitRect.y;
                    mFlickTime.y = 0;
                }
                else if (pos.y < mLimitRect.y)
                {
                    pos.y = mLimitRect.y;
                }
                else if (pos.y > mLimitRect.y + mLimitRect.height)
                {
                    pos.y = mLimitRect.y + mLimitRect.height;
                }

                mFlickTarget = pos;
                // The target lies inside the limits, so an earlier drag's overscroll no longer applies.
                mOutsideHorizontalState = 0;
                mOutsideVerticalState = 0;

                // SmoothDamp starts this motion from zero velocity.
                mSmoothVertical = 0;
                mSmoothHorizontal = 0;
            }
        }

        /// <summary>
        /// 滚动到指定百分比位置
        /// </summary>
        /// <param name="p">百分比</param>
        /// <param name="time">滚动用时</param>
        public void ScrollToPercent(float p, float time = 0.25f)
        {
            p = p > 1 ? 1 : p;
            p = p < 0 ? 0 : p;

            // The same fraction applies to both axes: p 0.25 with ranges 400 by 800 targets (100,
            // 200).
            Vector2 pos = new Vector2(mLimitRect.width * p, mLimitRect.height * p);

            ScrollToAnchoredPosition(pos, time);
        }

        // 横向滚动条事件
        private void OnHorizontalScrollBarValueChanged(float p)
        {
            // Returns and clears the flag when the change came from this code's own write; a zero
            // range or a disabled axis also ignores the scrollbar.
            if ((mLimitRect.width == 0 && mLimitRect.height == 0) || !horizontal || mHorizontalValueChanged)
            {
                mHorizontalValueChanged = false;
                return;
            }

            // Stops LateUpdate from pulling content back toward an earlier target after this
            // direct jump.
            mIsMoveEnded = true;

            p = p > 1 ? 1 : p;
            p = p < 0 ? 0 : p;

            // Only x changes: p 0.5 with width 400 sets x to 200 and keeps y.
            Vector2 pos = new Vector2(mLimitRect.width, content.anchoredPosition.y);

            pos.x *= p;

            content.anchoredPosition = pos;
        }

        // 纵向滚动条事件
        private void OnVerticalScrollBarValueChanged(float p)
        {
            if ((mLimitRect.width == 0 && mLimitRect.height == 0) || !vertical || mVerticalValueChanged)
            {
                mVerticalValueChanged = false;
                return;
            }

            // Same direct jump as the horizontal handler, applied to y.
            mIsMoveEnded = true;

            p = p > 1 ? 1 : p;
            p = p < 0 ? 0 : p;

            // Only y changes: p 0.5 with height 800 sets y to 400 and keeps x.
            Vector2 pos = new Vector2(content.anchoredPosition.x, mLimitRect.height);

            pos.y *= p;

            content.anchoredPosition = pos;
        }

        /// <summary>
        /// Sets the range from a given size instead of measuring children; there is no 20-unit
        /// margin and scrollbar sizes are not updated: width 900 in a 600 viewport gives a range of
        /// 300.
        /// </summary>
        public void SetContentSize(float width, float height)
        {
            if (width > viewport.rect.width)
                mLimitRect.width = width - viewport.rect.width;
            else
                mLimitRect.width = 0;

            if (height > viewport.rect.height)
                mLimitRect.height = height - viewport.rect.height;
            else
                mLimitRect.height = 0;
        }
    }
}
