// Stand-in for Android.Support.V4.App.FragmentManager and FragmentTransaction of the support library
// binding, written from the app's callers. Committed transactions run on the UI thread's next turn
// (CommitNow and ExecutePendingTransactions at once); they add, replace, remove, hide, show, detach
// and attach fragments, moving each through its lifecycle up to the state of its host, putting its
// view into its container (found by id in the activity's views, or the parent fragment's for a
// child manager) and taking it out again. Transactions added to the back stack are undone by
// PopBackStack, which the activity's back press tries first.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    /// <summary>
    /// Keeps lists of added and active fragments and queues committed transactions to run later on
    /// the UI thread. It steps each fragment through its lifecycle states up to the manager's own
    /// state, creating a view and placing it in its container on the way up and removing it on the
    /// way down. Popped back stack entries are reversed by their transaction's Undo.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<Fragment> _active = new List<Fragment>();
        private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        private readonly List<Action> _pending = new List<Action>();
        private int _state = Fragment.Initializing;
        private bool _executing;
        private bool _posted;

        internal FragmentManager(FragmentActivity host)
        {
            Host = host;
        }

        internal FragmentManager(Fragment parentFragment)
        {
            ParentFragment = parentFragment;
        }

        internal FragmentActivity Host { get; private set; }

        internal Fragment ParentFragment { get; }

        internal bool IsStateSaved { get; set; }

        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentByTag(string tag)
        {
            if (tag == null)
            {
                return null;
            }

            return Enumerable.Reverse(_added).FirstOrDefault(f => f.Tag == tag)
                ?? _active.FirstOrDefault(f => f.Tag == tag);
        }

        public Fragment FindFragmentById(int id)
        {
            return Enumerable.Reverse(_added).FirstOrDefault(f => f.Id == id)
                ?? _active.FirstOrDefault(f => f.Id == id);
        }

        public bool ExecutePendingTransactions()
        {
            return ExecPendingActions();
        }

        public void PopBackStack()
        {
            Enqueue(() => PopBackStackState());
        }

        /// <summary>
        /// The library runs its state-loss check here and throws IllegalStateException after
        /// OnSaveInstanceState. This stub pops even when IsStateSaved is set.
        /// </summary>
        public bool PopBackStackImmediate()
        {
            ExecPendingActions();
            return PopBackStackState();
        }

        // ------------------------------------------------ host-facing

        internal void AttachHost(FragmentActivity host)
        {
            Host = host;
            foreach (var fragment in _active)
            {
                fragment.Manager = this;
            }
        }

        internal void Enqueue(Action action)
        {
            lock (_pending)
            {
                _pending.Add(action);
                if (_posted)
                {
                    return;
                }

                _posted = true;
            }

            Android.App.AndroidHost.Post(() => ExecPendingActions());
        }

        internal bool ExecPendingActions()
        {
            // The library throws IllegalStateException when transactions are already executing.
            // This stub returns false instead and leaves the queued actions to the loop that is
            // already running.
            if (_executing)
            {
                return false;
            }

            var didSomething = false;
            _executing = true;
            try
            {
                while (true)
                {
                    List<Action> actions;
                    lock (_pending)
                    {
                        actions = _pending.ToList();
                        _pending.Clear();
                        _posted = false;
                    }

                    if (actions.Count == 0)
                    {
                        break;
                    }

                    foreach (var action in actions)
                    {
                        action();
                        didSomething = true;
                    }
                }
            }
            finally
            {
                _executing = false;
            }

            return didSomething;
        }

        /// <summary>
        /// Moves the manager, and with it every added fragment, to the host's new state.
        /// </summary>
        internal void DispatchState(int state)
        {
            _state = state;

            var fragments = state > Fragment.Initializing ? _added.ToList() : _active.ToList();
            if (state < Fragment.Resumed)
            {
                fragments.Reverse();
            }

            foreach (var fragment in fragments)
            {
                MoveToState(fragment, state);
            }

            if (state >= Fragment.Started)
            {
                ExecPendingActions();
            }
        }

        /// <summary>
        /// The library keeps each fragment's saved bundle in the state it hands back to the
        /// activity. This stub gives every fragment a new Bundle and then discards it.
        /// </summary>
        internal void DispatchSaveInstanceState()
        {
            IsStateSaved = true;
            foreach (var fragment in _added.Where(f => f.State >= Fragment.Created).ToList())
            {
                fragment.PerformSaveInstanceState(new Bundle());
            }
        }

        internal void NoteStateNotSaved()
        {
            IsStateSaved = false;
            foreach (var fragment in _added)
            {
                fragment.ChildFragmentManagerIfAny?.NoteStateNotSaved();
            }
        }

        internal Fragment FindFragmentByWho(string who)
        {
            foreach (var fragment in _active)
            {
                var found = fragment.FindFragmentByWho(who);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        internal IEnumerable<Fragment> AddedFragments => _added.ToList();

        internal bool IsAdded(Fragment fragment) => _added.Contains(fragment);

        // ------------------------------------------------ operations

        internal void AddFragment(Fragment fragment)
        {
            if (_added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }

            MakeActive(fragment);
            fragment.IsRemovingFlag = false;
            if (!fragment.IsDetached)
            {
                _added.Add(fragment);
                MoveToState(fragment, _state);
            }
        }

        internal void RemoveFragment(Fragment fragment, bool inBackStack)
        {
            _added.Remove(fragment);
            fragment.IsRemovingFlag = true;
            MoveToState(fragment, inBackStack ? Fragment.Created : Fragment.Initializing);
            if (!inBackStack)
            {
                MakeInactive(fragment);
            }
        }

        internal void HideFragment(Fragment fragment)
        {
            if (fragment.IsHidden)
            {
                return;
            }

            fragment.IsHidden = true;
            if (fragment.View != null)
            {
                fragment.View.Visibility = ViewStates.Gone;
            }

            fragment.OnHiddenChanged(true);
        }

        internal void ShowFragment(Fragment fragment)
        {
            if (!fragment.IsHidden)
            {
                return;
            }

            fragment.IsHidden = false;
            if (fragment.View != null)
            {
                fragment.View.Visibility = ViewStates.Visible;
            }

            fragment.OnHiddenChanged(false);
        }

        internal void DetachFragment(Fragment fragment)
        {
            if (fragment.IsDetached)
            {
                return;
            }

            fragment.IsDetached = true;
            _added.Remove(fragment);
            MoveToState(fragment, Fragment.Created);
        }

        internal void AttachFragment(Fragment fragment)
        {
            if (!fragment.IsDetached)
            {
                return;
            }

            fragment.IsDetached = false;
            if (!_added.Contains(fragment))
            {
                _added.Add(fragment);
            }

            MoveToState(fragment, _state);
        }

        internal void AddBackStackState(FragmentTransaction transaction)
        {
            _backStack.Add(transaction);
        }

        private bool PopBackStackState()
        {
            if (_backStack.Count == 0)
            {
                return false;
            }

            var transaction = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            transaction.Undo();
            return true;
        }

        private void MakeActive(Fragment fragment)
        {
            if (fragment.Manager != null && fragment.Manager != this)
            {
                throw new Java.Lang.IllegalStateException("Fragment " + fragment + " is already attached to another FragmentManager");
            }

            fragment.Manager = this;
            if (!_active.Contains(fragment))
            {
                _active.Add(fragment);
            }
        }

        private void MakeInactive(Fragment fragment)
        {
            // Like the library's initState: an inactive fragment forgets its place.
            _active.Remove(fragment);
            fragment.Manager = null;
            fragment.Id = 0;
            fragment.Tag = null;
            fragment.IsHidden = false;
            fragment.IsDetached = false;
            fragment.IsRemovingFlag = false;
        }

        // ------------------------------------------------ the lifecycle

        private void MoveToState(Fragment fragment, int newState)
        {
            if (Host == null)
            {
                return;
            }

            // An added fragment goes no further than its manager; a detached one keeps no view.
            if (newState > _state)
            {
                newState = _state;
            }

            if (fragment.IsDetached && newState > Fragment.Created)
            {
                newState = Fragment.Created;
            }

            while (fragment.State < newState)
            {
                switch (fragment.State)
                {
                    case Fragment.Initializing:
                        fragment.PerformAttach();
                        fragment.PerformCreate(null);
                        fragment.State = Fragment.Created;
                        break;

                    case Fragment.Created:
                        CreateView(fragment);
                        fragment.PerformActivityCreated(null);
                        fragment.State = Fragment.ActivityCreated;
                        break;

                    case Fragment.ActivityCreated:
                        fragment.PerformStart();
                        fragment.State = Fragment.Started;
                        break;

                    case Fragment.Started:
                        fragment.PerformResume();
                        fragment.State = Fragment.Resumed;
                        break;
                }

                // A callback may have removed the fragment again.
                if (fragment.Manager != this)
                {
                    return;
                }
            }

            while (fragment.State > newState)
            {
                switch (fragment.State)
                {
                    case Fragment.Resumed:
                        fragment.PerformPause();
                        fragment.State = Fragment.Started;
                        break;

                    case Fragment.Started:
                        fragment.PerformStop();
                        fragment.State = Fragment.ActivityCreated;
                        break;

                    case Fragment.ActivityCreated:
                        fragment.PerformDestroyView();
                        if (fragment.View != null && fragment.View.Parent is ViewGroup parent)
                        {
                            parent.RemoveView(fragment.View);
                        }

                        fragment.View = null;
                        fragment.Container = null;
                        fragment.State = Fragment.Created;
                        break;

                    case Fragment.Created:
                        fragment.PerformDestroy();
                        fragment.PerformDetach();
                        fragment.State = Fragment.Initializing;
                        break;
                }
            }
        }

        private void CreateView(Fragment fragment)
        {
            ViewGroup container = null;
            if (fragment.Id != 0)
            {
                container = FindContainer(fragment.Id);
                if (container == null)
                {
                    throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + fragment.Id.ToString("x") + " for fragment " + fragment);
                }
            }

            fragment.PerformCreateView(container, null);
            if (fragment.View != null)
            {
                if (container != null && fragment.View.Parent == null)
                {
                    container.AddView(fragment.View);
                }

                if (fragment.IsHidden)
                {
                    fragment.View.Visibility = ViewStates.Gone;
                }

                fragment.PerformViewCreated(null);
            }
        }

        private ViewGroup FindContainer(int id)
        {
            if (ParentFragment != null)
            {
                return ParentFragment.View?.FindViewById(id) as ViewGroup;
            }

            return Host.FindViewById(id) as ViewGroup;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitNone = 0;
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;

        private enum Command
        {
            Add,
            Replace,
            Remove,
            Hide,
            Show,
            Detach,
            Attach,
        }

        private sealed class Op
        {
            public Command Command;
            public Fragment Fragment;
            public List<Fragment> Removed = new List<Fragment>();
        }

        private readonly FragmentManager _manager;
        private readonly List<Op> _ops = new List<Op>();
        private bool _committed;
        private bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public string Name { get; private set; }

        public FragmentTransaction Add(Fragment fragment, string tag) => DoOp(0, fragment, tag, Command.Add);

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => DoOp(containerViewId, fragment, null, Command.Add);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => DoOp(containerViewId, fragment, tag, Command.Add);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            if (containerViewId == 0)
            {
                throw new Java.Lang.IllegalArgumentException("Must use non-zero containerViewId");
            }

            return DoOp(containerViewId, fragment, tag, Command.Replace);
        }

        public FragmentTransaction Remove(Fragment fragment) => AddOp(Command.Remove, fragment);

        public FragmentTransaction Hide(Fragment fragment) => AddOp(Command.Hide, fragment);

        public FragmentTransaction Show(Fragment fragment) => AddOp(Command.Show, fragment);

        public FragmentTransaction Detach(Fragment fragment) => AddOp(Command.Detach, fragment);

        public FragmentTransaction Attach(Fragment fragment) => AddOp(Command.Attach, fragment);

        public FragmentTransaction AddToBackStack(string name)
        {
            _addToBackStack = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// This stub accepts animations and transitions but ignores them, so fragment views appear
        /// and disappear at once, unlike the library, which plays them.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction SetTransition(int transit) => this;

        public bool IsEmpty => _ops.Count == 0;

        /// <summary>
        /// The library's Commit throws IllegalStateException once the manager's state is saved, and
        /// only CommitAllowingStateLoss skips that check. In this stub both commit regardless of
        /// IsStateSaved, as do CommitNow and CommitNowAllowingStateLoss.
        /// </summary>
        public int Commit() => CommitInternal();

        public int CommitAllowingStateLoss() => CommitInternal();

        public void CommitNow()
        {
            CommitNowInternal();
        }

        public void CommitNowAllowingStateLoss()
        {
            CommitNowInternal();
        }

        private int CommitInternal()
        {
            MarkCommitted();
            _manager.Enqueue(Execute);
            return _addToBackStack ? _manager.BackStackEntryCount : -1;
        }

        private void CommitNowInternal()
        {
            if (_addToBackStack)
            {
                throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
            }

            MarkCommitted();
            _manager.ExecPendingActions();
            Execute();
        }

        private void MarkCommitted()
        {
            if (_committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }

            _committed = true;
        }

        private FragmentTransaction DoOp(int containerViewId, Fragment fragment, string tag, Command command)
        {
            if (tag != null)
            {
                if (fragment.Tag != null && fragment.Tag != tag)
                {
                    throw new Java.Lang.IllegalStateException("Can't change tag of fragment " + fragment + ": was " + fragment.Tag + " now " + tag);
                }

                fragment.Tag = tag;
            }

            if (containerViewId != 0)
            {
                if (fragment.Id != 0 && fragment.Id != containerViewId)
                {
                    throw new Java.Lang.IllegalStateException("Can't change container ID of fragment " + fragment + ": was " + fragment.Id + " now " + containerViewId);
                }

                fragment.Id = containerViewId;
            }

            return AddOp(command, fragment);
        }

        private FragmentTransaction AddOp(Command command, Fragment fragment)
        {
            _ops.Add(new Op { Command = command, Fragment = fragment });
            return this;
        }

        private void Execute()
        {
            foreach (var op in _ops)
            {
                var fragment = op.Fragment;
                switch (op.Command)
                {
                    case Command.Add:
                        _manager.AddFragment(fragment);
                        break;

                    case Command.Replace:
                        foreach (var old in _manager.AddedFragments.Where(f => f.Id == fragment.Id && f != fragment).ToList())
                        {
                            op.Removed.Add(old);
                            _manager.RemoveFragment(old, _addToBackStack);
                        }

                        if (fragment.Manager != _manager || !_manager.AddedFragments.Contains(fragment))
                        {
                            _manager.AddFragment(fragment);
                        }

                        break;

                    case Command.Remove:
                        _manager.RemoveFragment(fragment, _addToBackStack);
                        break;

                    case Command.Hide:
                        _manager.HideFragment(fragment);
                        break;

                    case Command.Show:
                        _manager.ShowFragment(fragment);
                        break;

                    case Command.Detach:
                        _manager.DetachFragment(fragment);
                        break;

                    case Command.Attach:
                        _manager.AttachFragment(fragment);
                        break;
                }
            }

            if (_addToBackStack)
            {
                _manager.AddBackStackState(this);
            }
        }

        /// <summary>Reverses the transaction when it is popped off the back stack.</summary>
        internal void Undo()
        {
            foreach (var op in Enumerable.Reverse(_ops))
            {
                var fragment = op.Fragment;
                switch (op.Command)
                {
                    case Command.Add:
                        _manager.RemoveFragment(fragment, false);
                        break;

                    case Command.Replace:
                        _manager.RemoveFragment(fragment, false);
                        foreach (var old in op.Removed)
                        {
                            _manager.AddFragment(old);
                        }

                        break;

                    case Command.Remove:
                        _manager.AddFragment(fragment);
                        break;

                    case Command.Hide:
                        _manager.ShowFragment(fragment);
                        break;

                    case Command.Show:
                        _manager.HideFragment(fragment);
                        break;

                    case Command.Detach:
                        _manager.AttachFragment(fragment);
                        break;

                    case Command.Attach:
                        _manager.DetachFragment(fragment);
                        break;
                }
            }
        }
    }
}
