// Stand-in for Android.Arch.Lifecycle (ViewModel, ViewModelStore, ViewModelProvider,
// ViewModelProviders) of the architecture components binding, written from the app's callers. Each
// owner (a support Fragment or FragmentActivity) keeps one store, holding one view model per key
// (the view model class name); the store is cleared when its owner is destroyed for good.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;

namespace Android.Arch.Lifecycle
{
    public abstract class ViewModel : Java.Lang.Object
    {
        protected virtual void OnCleared()
        {
        }

        internal void Clear() => OnCleared();
    }

    public interface IViewModelStoreOwner
    {
        ViewModelStore ViewModelStore { get; }
    }

    public class ViewModelStore : Java.Lang.Object
    {
        private readonly Dictionary<string, ViewModel> _viewModels = new Dictionary<string, ViewModel>();

        internal ViewModel Get(string key) => _viewModels.TryGetValue(key, out var viewModel) ? viewModel : null;

        internal void Put(string key, ViewModel viewModel)
        {
            if (_viewModels.TryGetValue(key, out var old) && old != viewModel)
            {
                old.Clear();
            }

            _viewModels[key] = viewModel;
        }

        public void Clear()
        {
            var viewModels = _viewModels.Values.ToList();
            _viewModels.Clear();
            foreach (var viewModel in viewModels)
            {
                viewModel.Clear();
            }
        }
    }

    public class ViewModelProvider : Java.Lang.Object
    {
        private const string DefaultKey = "android.arch.lifecycle.ViewModelProvider.DefaultKey";

        public interface IFactory
        {
            Java.Lang.Object Create(Java.Lang.Class p0);
        }

        /// <summary>Builds a view model with its parameterless constructor.</summary>
        public class NewInstanceFactory : Java.Lang.Object, IFactory
        {
            public virtual Java.Lang.Object Create(Java.Lang.Class p0)
            {
                return (Java.Lang.Object)Activator.CreateInstance(p0.Type);
            }
        }

        private readonly IFactory _factory;
        private readonly ViewModelStore _store;

        public ViewModelProvider(IViewModelStoreOwner owner, IFactory factory) : this(owner.ViewModelStore, factory)
        {
        }

        public ViewModelProvider(ViewModelStore store, IFactory factory)
        {
            _store = store;
            _factory = factory;
        }

        public Java.Lang.Object Get(Java.Lang.Class modelClass)
        {
            return Get(DefaultKey + ":" + modelClass.Name, modelClass);
        }

        public Java.Lang.Object Get(string key, Java.Lang.Class modelClass)
        {
            var viewModel = _store.Get(key);
            if (viewModel != null && modelClass.Type.IsInstanceOfType(viewModel))
            {
                return viewModel;
            }

            // The factory may hand back a model of another type than asked for; it is stored and
            // returned all the same, as the library does.
            var created = _factory.Create(modelClass) as ViewModel
                ?? throw new InvalidCastException("The factory did not create a ViewModel for " + modelClass.Name);
            _store.Put(key, created);
            return created;
        }
    }

    public static class ViewModelProviders
    {
        public static ViewModelProvider Of(Fragment fragment)
        {
            return Of(fragment, null);
        }

        public static ViewModelProvider Of(Fragment fragment, ViewModelProvider.IFactory factory)
        {
            if (fragment.Activity == null)
            {
                throw new Java.Lang.IllegalStateException("Can't create ViewModelProvider for detached fragment");
            }

            return new ViewModelProvider(fragment.ViewModelStore, factory ?? new ViewModelProvider.NewInstanceFactory());
        }

        public static ViewModelProvider Of(FragmentActivity activity)
        {
            return Of(activity, null);
        }

        public static ViewModelProvider Of(FragmentActivity activity, ViewModelProvider.IFactory factory)
        {
            return new ViewModelProvider(activity.ViewModelStore, factory ?? new ViewModelProvider.NewInstanceFactory());
        }
    }
}
