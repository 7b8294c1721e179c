/*
 * Builds a scrolling collection at runtime and forwards its scroll and drag events. Initialize
 * loads the "ScrollView" resource prefab under this view, adds a grid layout and content size
 * fitter to its content, and ReloadData fills that content with cells from the data source. Scroll
 * changes go through onNormalizePositionChanged to the layout controller's UpdateLayout, and each
 * layout pass calls its Prepare. When a drag ends inside the unit range, a target is projected
 * from the release velocity, listeners may change it, and the scroll animator tweens there. Drags
 * and presses on the scroll view or its scrollbars stop any running tween. Initialize must run
 * before Start and before the scrollAxis, hidesScrollbar and layoutController setters, because
 * they use the objects it creates.
 */
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class CollectionView
      : View
    {
        /// <summary>
        /// Initialize overwrites this with a new animator bound to this view.
        /// </summary>
        [SerializeField] private CollectionViewScrollAnimator scrollAnimator;
        /// <summary>
        /// Turns release velocity into a scroll offset in OnEndDrag: a velocity of (-1200, 0) gives
        /// an offset of (396, 0).
        /// </summary>
        public float dragSensitivity = 0.33f;
        /// <summary>
        /// Mutable carrier passed to onEndDragInsideBounds listeners; the view animates to whatever
        /// target is left in it after they return.
        /// </summary>
        public class EndDragInsideBoundsEventData
        {
            public EndDragInsideBoundsEventData(Vector2 targetNormalizedPosition)
            {
                this.targetNormalizedPosition = targetNormalizedPosition;
            }
            
            public Vector2 targetNormalizedPosition { get; private set; }

            public void ChangeTargetNormalizedPosition(Vector2 normalizedPosition)
            {
                targetNormalizedPosition = normalizedPosition;
            }
        }
        public class EndDragInsideBoundsEvent : UnityEvent<EndDragInsideBoundsEventData> { }
        public EndDragInsideBoundsEvent onEndDragInsideBounds = new EndDragInsideBoundsEvent();
        /// <summary>
        /// Raised on every ScrollRect value change without the value itself, so listeners read
        /// normalizedPosition instead.
        /// </summary>
        public UnityEvent onNormalizePositionChanged = new UnityEvent();

        protected ScrollRect scrollRect;
        private ContentSizeFitter contentSizeFitter;
        public CollectionViewLayout layout { get; private set; }

        private CollectionViewLayoutController _layoutController;

        public ICollectionViewDataSource dataSource;
        /// <summary>
        /// Holds cells in data source index order; ReloadData rebuilds it.
        /// </summary>
        public readonly List<CollectionViewCell> cells = new List<CollectionViewCell>();

        public override void Initialize()
        {
            base.Initialize();

            string scrollViewPrefabPath = "ScrollView";
            var scrollViewPrefab = Resources.Load<GameObject>(scrollViewPrefabPath);
            var scrollViewGameObject = Object.Instantiate(scrollViewPrefab);
            scrollViewGameObject.name = scrollViewPrefabPath;
            var scrollViewTransform = (RectTransform) scrollViewGameObject.transform;
            scrollViewTransform.transform.SetParent(rectTransform);
            scrollViewTransform.AnchorToStretchInParent();
            scrollRect = scrollViewGameObject.GetComponent<ScrollRect>();

            var contentGameObject = scrollRect.content.gameObject;
            // The grid layout arranges the cells, and the fitter sizes the content to their
            // preferred size along the axis that the scrollAxis setter picks.
            layout = contentGameObject.AddComponent<CollectionViewLayout>();
            contentSizeFitter = contentGameObject.AddComponent<ContentSizeFitter>();
            
            scrollAnimator = new CollectionViewScrollAnimator(this);
            
            // These setters read scrollRect and contentSizeFitter, so they must stay after the
            // assignments above.
            layout.childAlignment = TextAnchor.MiddleCenter;
            scrollAxis = ScrollAxis.Horizontal;
            hidesScrollbar = true;
        }

        private void Start()
        {
            scrollRect.onValueChanged.AddListener(value => { onNormalizePositionChanged.Invoke(); });
            // The prefab root must carry an EndDragTrigger and a BeginDragTrigger, or these
            // GetComponent lookups return null.
            scrollRect.GetComponent<EndDragTrigger>().onEndDrag.AddListener(OnEndDrag);

            StopAnimatingOnScrollEvents();
        }

        /// <summary>
        /// Only the bar on the current axis is returned, so hidesScrollbar acts on that bar alone.
        /// </summary>
        public Scrollbar scrollbar => scrollAxis == ScrollAxis.Horizontal
            ? scrollRect.horizontalScrollbar
            : scrollRect.verticalScrollbar;

        /// <summary>
        /// Distance the content can travel: content 2600 wide in a 1000 viewport gives 1600. The
        /// value is zero or negative when the content fits.
        /// </summary>
        public Vector2 scrollableAreaSize => contentSize - scrollRect.viewport.rect.size;
        public Vector2 contentSize => scrollRect.content.rect.size;
        public Vector2 normalizedPosition => scrollRect.normalizedPosition;

        /// <summary>
        /// The getter reads only scrollRect.horizontal. The setter keeps exactly one direction
        /// enabled and fits the content to its preferred size only along the scrolling axis.
        /// </summary>
        public ScrollAxis scrollAxis
        {
            get
            {
                return scrollRect.horizontal
                    ? ScrollAxis.Horizontal
                    : ScrollAxis.Vertical;
            }
            set
            {
                var isHorizontal = value == ScrollAxis.Horizontal;
                
                scrollRect.horizontal = isHorizontal;
                scrollRect.vertical = !scrollRect.horizontal;
                contentSizeFitter.horizontalFit = isHorizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
                contentSizeFitter.verticalFit = !isHorizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
                var axis = isHorizontal ? ReferenceLine.Horizontal : ReferenceLine.Vertical;
                scrollRect.content.AnchorToStretchAlong(axis, true);
            }
        }

        /// <summary>
        /// The scrollbar counts as hidden only when it is both transparent and non-interactable.
        /// The setter changes both at once so the getter agrees. The bar needs a CanvasGroup.
        /// </summary>
        public bool hidesScrollbar
        {
            get => Mathf.Approximately(scrollbar.GetComponent<CanvasGroup>().alpha, 0f) &&
                   !scrollbar.interactable;

            set
            {
                var canvasGroup = scrollbar.GetComponent<CanvasGroup>();
                scrollbar.interactable = !value;
                canvasGroup.alpha = value ? 0 : 1;
            }
        }
        
        /// <summary>
        /// Moves both subscriptions from the old controller to the new one. The value must be
        /// non-null, since it is dereferenced right away.
        /// </summary>
        public CollectionViewLayoutController layoutController
        {
            get => _layoutController;
            set
            {
                if (_layoutController != null)
                {
                    onNormalizePositionChanged.RemoveListener(_layoutController.UpdateLayout);
                    layout.onLayoutUpdated.RemoveListener(_layoutController.Prepare);
                }
                
                _layoutController = value;
                _layoutController.collectionView = this;
                
                onNormalizePositionChanged.AddListener(_layoutController.UpdateLayout);
                layout.onLayoutUpdated.AddListener(_layoutController.Prepare);
            }
        }

        /// <summary>
        /// Old cells are destroyed first, so with no data source the view ends up empty. New cells
        /// are appended in index order under the content, where the grid layout places them.
        /// </summary>
        public void ReloadData()
        {
            cells.ForEach(cell => cell.gameObject.DeactivateAndDestroy());
            cells.Clear();
            
            if (dataSource == null)
                return;
            
            var numberOfItems = dataSource.NumberOfItemsForCollectionView(this);
            for (int i = 0; i < numberOfItems; i++)
            {
                var cell = dataSource.CellForIndexInCollectionView(this, i);
                cell.rectTransform.SetParent(scrollRect.content);
                
                cells.Add(cell);
            }
        }
        
        /// <summary>
        /// The animator's tween writes through the non-animated branch each step, so that branch
        /// must set the position directly and never call back into the animator.
        /// </summary>
        public void SetNormalizedPosition(Vector2 normalizedPosition, bool animated)
        {
            if (!animated)
            {
                scrollRect.normalizedPosition = normalizedPosition;
                return;
            }
            
            scrollAnimator.AnimateTo(normalizedPosition);
        }

        /// <summary>
        /// Divides each axis by the scrollable size, giving 0 for an axis that cannot scroll and
        /// avoiding a zero divisor. For example, (396, 0) over (1600, 0) gives (0.2475, 0).
        /// </summary>
        public Vector2 NormalizeOffset(Vector2 offset)
        {
            var normalizedHorizontalOffset = Mathf.Approximately(scrollableAreaSize.x, 0f) ? 0f : offset.x / scrollableAreaSize.x;
            var normalizedVerticalOffset = Mathf.Approximately(scrollableAreaSize.y, 0f) ? 0f : offset.y / scrollableAreaSize.y;
            return new Vector2(normalizedHorizontalOffset, normalizedVerticalOffset);
        }

        /// <summary>
        /// Inverse of NormalizeOffset on scrollable axes: (0.25, 0) scaled by (1600, 0) gives (400,
        /// 0).
        /// </summary>
        public Vector2 DenormalizeOffset(Vector2 normalizedOffset)
        {
            return normalizedOffset.ScaledBy(scrollableAreaSize);
        }

        /// <summary>
        /// Does nothing when released while overscrolled. Content velocity runs opposite to
        /// normalized position, so it is negated. Trace: at 0.5 with a velocity of -1200 and a
        /// scrollable width of 1600, the offset is 396, which normalizes to 0.2475, so the target
        /// is 0.7475.
        /// </summary>
        private void OnEndDrag(PointerEventData _)
        {
            if (!IsNormalizedPositionInsideOfBounds())
                return;

            var offset = -scrollRect.velocity * dragSensitivity;
            var targetPosition = TargetNormalizedPositionForOffset(offset);
            var eventData = new EndDragInsideBoundsEventData(targetPosition);
            onEndDragInsideBounds.Invoke(eventData);

            SetNormalizedPosition(eventData.targetNormalizedPosition, animated: true);
        }

        private Vector2 TargetNormalizedPositionForOffset(Vector2 offset)
        {
            var normalizedOffsetChange = NormalizeOffset(offset);
            return scrollRect.normalizedPosition + normalizedOffsetChange;
        }

        /// <summary>
        /// Both components must lie in the unit rectangle.
        /// </summary>
        private bool IsNormalizedPositionInsideOfBounds() =>
          new Rect(Vector2.zero, Vector2.one).Contains(normalizedPosition);

        private void StopAnimatingOnScrollEvents()
        {
            // Null scrollbars are dropped. Each remaining bar must carry a BeginDragTrigger and a
            // PointerDownTrigger.
            var scrollbars = new[] { scrollRect.horizontalScrollbar, scrollRect.verticalScrollbar }
              .Where(scrollbar => scrollbar != null);

            // Need to stop animating when scroll views children are being dragged.
            scrollbars
              .Select(scrollbar => scrollbar.GetComponent<BeginDragTrigger>().onBeginDrag)
              .ForEach(e => e.AddListener(_ => scrollAnimator.StopAnimation()));

            // Pointer down also catches a press on a scrollbar that never becomes a drag.
            scrollbars
              .Select(scrollbar => scrollbar.GetComponent<PointerDownTrigger>().onPointerDown)
              .ForEach(e => e.AddListener(_ => scrollAnimator.StopAnimation()));

            // Need to stop animating when scroll view itself is being dragged.
            scrollRect.GetComponent<BeginDragTrigger>().onBeginDrag.AddListener(_ => scrollAnimator.StopAnimation());
        }
    }
}
