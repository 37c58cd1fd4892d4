// Stand-in for Android.Support.V7.Widget.Helper.ItemTouchHelper (with its Callback, SimpleCallback
// and the default UI util) of the support library binding, written from the app's callers. A
// device swipes or drags an item through the host-facing Swipe and Drag, and the helper makes the
// same callback calls as the library does for those gestures, honouring the callback's movement
// flags.
using System;
using Android.Graphics;
using Android.Views;

namespace Android.Support.V7.Widget.Helper
{
    public interface IItemTouchUIUtil
    {
        void ClearView(View view);

        void OnDraw(Canvas c, RecyclerView recyclerView, View view, float dX, float dY, int actionState, bool isCurrentlyActive);

        void OnDrawOver(Canvas c, RecyclerView recyclerView, View view, float dX, float dY, int actionState, bool isCurrentlyActive);

        void OnSelected(View view);
    }

    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;

        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        private const int DirectionFlagCount = 8;

        private readonly Callback _callback;
        private RecyclerView _recyclerView;

        public ItemTouchHelper(Callback callback)
        {
            _callback = callback;
        }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (_recyclerView == recyclerView)
            {
                return;
            }

            if (_recyclerView != null)
            {
                _recyclerView.RemoveItemDecoration(this);
                _recyclerView.TouchHelpers.Remove(this);
            }

            _recyclerView = recyclerView;
            if (_recyclerView != null)
            {
                _recyclerView.AddItemDecoration(this);
                _recyclerView.TouchHelpers.Add(this);
            }
        }

        /// <summary>
        /// Host-facing: swipes the item at this adapter position in a direction (Left, Right, Start,
        /// End, Up or Down). Returns false when the callback does not allow that swipe.
        /// </summary>
        public bool Swipe(int position, int direction)
        {
            var holder = _recyclerView?.FindViewHolderForAdapterPosition(position);
            if (holder == null || !_callback.IsItemViewSwipeEnabled)
            {
                return false;
            }

            var swipeFlags = GetAbsoluteFlags(holder, ActionStateSwipe);
            var absolute = ToAbsoluteDirection(direction);
            if ((swipeFlags & absolute) == 0)
            {
                return false;
            }

            var width = Math.Max(1, holder.ItemView.Width);
            float dX = (absolute & Left) != 0 ? -width : (absolute & Right) != 0 ? width : 0;
            float dY = (absolute & Up) != 0 ? -Math.Max(1, holder.ItemView.Height) : (absolute & Down) != 0 ? Math.Max(1, holder.ItemView.Height) : 0;

            Select(holder, ActionStateSwipe);
            _callback.OnChildDraw(new Canvas(), _recyclerView, holder, dX, dY, ActionStateSwipe, true);
            _callback.OnChildDrawOver(new Canvas(), _recyclerView, holder, dX, dY, ActionStateSwipe, true);
            _callback.OnSelectedChanged(null, ActionStateIdle);
            _callback.OnSwiped(holder, direction);
            _callback.ClearView(_recyclerView, holder);
            return true;
        }

        /// <summary>
        /// Host-facing: drags the item at one adapter position over the items up to another, one
        /// step at a time, then drops it. Returns false when the callback does not allow dragging.
        /// </summary>
        public bool Drag(int fromPosition, int toPosition)
        {
            var holder = _recyclerView?.FindViewHolderForAdapterPosition(fromPosition);
            if (holder == null)
            {
                return false;
            }

            var dragFlags = GetAbsoluteFlags(holder, ActionStateDrag);
            var step = toPosition > fromPosition ? 1 : -1;
            var needed = toPosition > fromPosition ? (Down | Right) : (Up | Left);
            if (toPosition != fromPosition && (dragFlags & needed) == 0)
            {
                return false;
            }

            Select(holder, ActionStateDrag);
            var position = fromPosition;
            while (position != toPosition)
            {
                var target = _recyclerView.FindViewHolderForAdapterPosition(position + step);
                if (target == null || !_callback.OnMove(_recyclerView, holder, target))
                {
                    break;
                }

                _callback.OnMoved(_recyclerView, holder, position, target, position + step);
                position += step;

                // The adapter's move notification is applied as the recycler lays out again.
                _recyclerView.LayoutChildren();
            }

            _callback.OnSelectedChanged(null, ActionStateIdle);
            _callback.ClearView(_recyclerView, holder);
            return true;
        }

        private void Select(RecyclerView.ViewHolder holder, int actionState)
        {
            _callback.OnSelectedChanged(holder, actionState);
        }

        private int GetAbsoluteFlags(RecyclerView.ViewHolder holder, int actionState)
        {
            var flags = _callback.GetMovementFlags(_recyclerView, holder);
            var directions = (flags >> (actionState * DirectionFlagCount)) & 0xff;
            return ToAbsoluteDirection(directions);
        }

        private static int ToAbsoluteDirection(int directions)
        {
            // Left-to-right layout: Start is Left and End is Right.
            var result = directions & (Up | Down | Left | Right);
            if ((directions & Start) != 0)
            {
                result |= Left;
            }

            if ((directions & End) != 0)
            {
                result |= Right;
            }

            return result;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public const int DefaultDragAnimationDuration = 200;
            public const int DefaultSwipeAnimationDuration = 250;

            public static IItemTouchUIUtil DefaultUIUtil { get; } = new DefaultItemTouchUIUtil();

            public static int MakeFlag(int actionState, int directions)
            {
                return directions << (actionState * DirectionFlagCount);
            }

            public static int MakeMovementFlags(int dragFlags, int swipeFlags)
            {
                return MakeFlag(ActionStateIdle, swipeFlags | dragFlags)
                    | MakeFlag(ActionStateSwipe, swipeFlags)
                    | MakeFlag(ActionStateDrag, dragFlags);
            }

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual bool IsLongPressDragEnabled => true;

            public virtual bool IsItemViewSwipeEnabled => true;

            /// <summary>
            /// The library's default body keeps the dragged item in place after a move, through the
            /// layout manager or by scrolling; in this stub it does nothing.
            /// </summary>
            public virtual void OnMoved(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, int fromPos, RecyclerView.ViewHolder target, int toPos, int x, int y)
            {
            }

            internal void OnMoved(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, int fromPos, RecyclerView.ViewHolder target, int toPos)
            {
                // The library passes the dragged view's coordinates here, while this stub always
                // passes zero for both x and y.
                OnMoved(recyclerView, viewHolder, fromPos, target, toPos, 0, 0);
            }

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
            {
                if (viewHolder != null)
                {
                    DefaultUIUtil.OnSelected(viewHolder.ItemView);
                }
            }

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                DefaultUIUtil.ClearView(viewHolder.ItemView);
            }

            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                DefaultUIUtil.OnDraw(c, recyclerView, viewHolder.ItemView, dX, dY, actionState, isCurrentlyActive);
            }

            public virtual void OnChildDrawOver(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                DefaultUIUtil.OnDrawOver(c, recyclerView, viewHolder.ItemView, dX, dY, actionState, isCurrentlyActive);
            }
        }

        public abstract class SimpleCallback : Callback
        {
            private readonly int _defaultDragDirs;
            private readonly int _defaultSwipeDirs;

            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                _defaultDragDirs = dragDirs;
                _defaultSwipeDirs = swipeDirs;
            }

            public virtual int GetDragDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => _defaultDragDirs;

            public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => _defaultSwipeDirs;

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                return MakeMovementFlags(GetDragDirs(recyclerView, viewHolder), GetSwipeDirs(recyclerView, viewHolder));
            }
        }

        /// <summary>
        /// Moves the item's view with the finger and puts it back when the gesture ends.
        /// </summary>
        private sealed class DefaultItemTouchUIUtil : IItemTouchUIUtil
        {
            public void ClearView(View view)
            {
                view.TranslationX = 0;
                view.TranslationY = 0;
            }

            public void OnDraw(Canvas c, RecyclerView recyclerView, View view, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                // Only the translation follows the gesture here; the library, from API 21, also
                // raises the active view's elevation and restores it in ClearView.
                view.TranslationX = dX;
                view.TranslationY = dY;
            }

            public void OnDrawOver(Canvas c, RecyclerView recyclerView, View view, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
            }

            public void OnSelected(View view)
            {
            }
        }
    }
}
