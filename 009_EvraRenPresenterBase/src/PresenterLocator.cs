/*
 * Builds and tracks a group of presenters for a set of views. Views are registered under their
 * top-level interfaces, and each presenter is constructed by reflection from its single non-public
 * constructor, whose parameters are filled from those views or from the application services. A
 * locator may have a primary locator whose views and presenters are also visible, so a secondary
 * group can reuse them. Views must be added and presenters created before
 * InitializePresentersIfNotInitialized, because afterwards those calls throw. Presenters are
 * handed out as Lazy wrappers that check, on first use, that the group and the presenter have been
 * initialized, and ReleasePresentersIfInitialized releases and forgets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;
using log4net;

namespace EvraRen.Presenter.Base
{
    public sealed class PresenterLocator : IPresenterFactory
    {
        private readonly SingleObjectContainer<IApplicationUiServices> _appServices;
        private readonly PresenterLocator _primaryLocator;
        /// <summary>
        /// Maps each created presenter to the views passed to its constructor, in parameter order;
        /// the required-view check reads it.
        /// </summary>
        private readonly IDictionary<IInitializablePresenter, IList<IView>> _presenters =
            new Dictionary<IInitializablePresenter, IList<IView>>();
        /// <summary>
        /// Each view is listed once under every top-level interface it implements, so one view may
        /// appear in several lists.
        /// </summary>
        private readonly IDictionary<Type, IList<IView>> _views = new Dictionary<Type, IList<IView>>();
        private bool _isInitialized;
        /// <summary>
        /// When set, a presenter found by type must have been built with this exact view instance
        /// if it was built with any view of the same type.
        /// </summary>
        private IView _requiredView;

        public PresenterLocator(PresenterLocator primaryLocator, SingleObjectContainer<IApplicationUiServices> appServices)
        {
            _primaryLocator = primaryLocator;
            _appServices = appServices ?? throw new ArgumentNullException(nameof(appServices));
        }

        public PresenterLocator PrimaryLocatorOrSelf => _primaryLocator ?? this;

        /// <summary>
        /// Gets an existing presenter with the specified type.
        /// </summary>
        /// <typeparam name="T">Type of the concrete presenter</typeparam>
        /// <returns>Reference to the presenter or null if a presenter of the specified type does not exist yet</returns>
        public Lazy<T> GetPresenter<T>() where T : IInitializablePresenter
        {
            if (_isInitialized)
                throw new ApplicationException("Presenters have already been initialized.");
            var presenter = GetExistingPresenter<T>();
            // Returns null rather than a Lazy when no presenter of type T exists here or in the
            // primary locator.
            return presenter == null ? null : WithCheck(presenter);
        }

        public Lazy<TBase> CreatePresenter<T, TBase>() where T : IInitializablePresenter, TBase
            where TBase : IInitializablePresenter
        {
            if (_isInitialized)
                throw new ApplicationException("Presenters have already been initialized.");

            // Uniqueness is checked across the primary locator too, so a secondary group cannot
            // create a type the primary already has.
            if (GetExistingPresenter<T>() != null)
                ThrowDetailedException<T>($"Presenter type already exists in the group");
            IList<IView> flatViews;
            var presenter = CreateNewPresenter<T>(out flatViews);
            _presenters.Add(presenter, flatViews);
            // The Lazy is typed as TBase so callers can hold the presenter through a base
            // interface.
            return WithCheck((TBase)presenter);
        }

        public Lazy<T> CreatePresenter<T>() where T : IInitializablePresenter
        {
            return CreatePresenter<T, T>();
        }

        public void AddViews(IEnumerable<IView> views)
        {
            if (_isInitialized)
                throw new ApplicationException("Presenters have already been initialized.");

            foreach (var view in views)
            {
                //register interfaces as well!
                var interfaces = TypeExtensions.GetTopLevelInterfaces(view.GetType());
                // Adding the same view twice lists it twice, which later makes a single-view
                // parameter fail with the multiple-views error.
                foreach (var viewInterface in interfaces)
                {
                    if (!_views.ContainsKey(viewInterface))
                        _views[viewInterface] = new List<IView>();
                    _views[viewInterface].Add(view);
                }
            }
        }

        public void SetRequiredView(IView requiredView)
        {
            // Forwarding to the primary makes its lookups apply the same constraint.
            _primaryLocator?.SetRequiredView(requiredView);
            _requiredView = requiredView;
        }

        /// <summary>
        /// Initializes all presenters in this group.
        /// </summary>
        public void InitializePresentersIfNotInitialized()
        {
            if (_isInitialized)
                return;

            // The flag is set before presenters are initialized, so Lazy presenter references
            // touched during InitializeOnFirstShow pass the locator check.
            _isInitialized = true;
            PrintPresenterInitInfo();

            // Presenters that already report themselves initialized are skipped rather than
            // initialized twice.
            foreach (var presenter in _presenters.Keys)
                if (!presenter.Initialized)
                    presenter.InitializeOnFirstShow();

            InstanceChecker.Instance.Add(GetType());
        }

        /// <summary>
        /// Releases all presenters that were initialized before.
        /// </summary>
        public void ReleasePresentersIfInitialized()
        {
            if (_isInitialized)
            {
                PrintPresenterReleaseInfo();

                foreach (var presenter in _presenters.Keys)
                    if (presenter.Initialized)
                        presenter.ReleaseOnClosing();
                _isInitialized = false;
                InstanceChecker.Instance.Remove(GetType());
            }

            // This runs even when the group never initialized, so presenters created but never
            // shown are dropped as well.
            _presenters.Clear();
        }

        private ReadonlyAggregatedDictionary<Type, IList<IView>> GetAllViews()
        {
            if (_primaryLocator == null)
            {
                return new ReadonlyAggregatedDictionary<Type, IList<IView>>(_views);
            }

            // The aggregate sees both the primary's views and this locator's own, so constructors
            // can take views from either.
            return new ReadonlyAggregatedDictionary<Type, IList<IView>>(_primaryLocator._views, _views);
        }

        private T CreateNewPresenter<T>(out IList<IView> flatViews) where T : IInitializablePresenter
        {
            // Only non-public instance constructors count, and a presenter with none or several is
            // rejected.
            var constructors = typeof(T).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance);
            if (constructors.Length != 1)
                ThrowDetailedException<T>("Presenter must have exactly one protected constructor");

            var viewDict = GetAllViews();
            var views = new List<object>();
            var flatViewsTmp = new List<IView>();
            foreach (var parameterType in constructors[0].GetParameters().Select(_ => _.ParameterType))
            {
                // No IEnumerable element type means a single-view parameter, and exactly one
                // element type means a collection of views of that type.
                var enumerableInterfaces = parameterType.GetFirstArgumentTypesOfGenericInterface(typeof(IEnumerable<>));
                if (enumerableInterfaces.Length == 0)
                {
                    //single view 
                    IList<IView> viewList;
                    if (viewDict.TryGetValue(parameterType, out viewList))
                    {
                        // A single parameter needs exactly one registered view of that interface.
                        // The IApplicationUiServices fallback applies only when the interface is
                        // not registered at all, and those services are not added to flatViews.
                        if (viewList.Count != 1)
                            ThrowDetailedException<T>("Cannot map multiple views to one non-array parameter", parameterType);
                        views.Add(viewList[0]);
                        flatViewsTmp.Add(viewList[0]);
                        
                    }
                    else if ( typeof(IApplicationUiServices).IsAssignableFrom(parameterType))
                        views.Add(_appServices.Get());
                    else
                        ThrowDetailedException<T>("Specified view interface has not been registered", parameterType);
                }
                else if (enumerableInterfaces.Length == 1)
                {
                    IList<IView> viewList;
                    if (viewDict.TryGetValue(enumerableInterfaces[0], out viewList))
                    {
                        if (viewList.Count == 0)
                            ThrowDetailedException<T>("At least one view of the specified type must be registered", enumerableInterfaces[0]);
                        // Collection views are sorted by their Id's CamStorageIndex, so views with
                        // indexes 2, 0, 1 arrive in the order 0, 1, 2.
                        viewList = viewList.OrderBy(item => item.Id.CamStorageIndex).ToArray();
                        var array = Array.CreateInstance(enumerableInterfaces[0], viewList.Count);
                        Array.Copy(viewList.ToArray(), array, viewList.Count); //we must copy to concrete array type, because the presenter ctor expects array of
                                                                               //concrete types as parameters
                        views.Add(array);
                        flatViewsTmp.AddRange(viewList);
                        
                    }
                    else
                        ThrowDetailedException<T>("Specified view interface has not been registered", enumerableInterfaces[0]);
                }
                else
                    ThrowDetailedException<T>("Specified type implements more than one IEnumerable", parameterType);
            }
            flatViews = flatViewsTmp;
            // Arguments were gathered in parameter order, so the array lines up with the
            // constructor signature.
            return (T)constructors[0].Invoke(views.ToArray());
        }

        private T GetExistingPresenter<T>() where T : IInitializablePresenter
        {
            if (_primaryLocator != null)
            {
                // A presenter found in the primary locator wins, and this group's own presenters
                // of that type are not consulted.
                var fromPrimary = _primaryLocator.GetExistingPresenter<T>();
                if (fromPrimary != null)
                    return fromPrimary;
            }

            // OfType also matches subclasses, so two presenters deriving from T make a lookup for
            // T fail.
            var foundPresenters = _presenters.Keys.OfType<T>().ToArray();
            if (foundPresenters.Length > 1)
                ThrowDetailedException<T>("All presenters must be unique");
            if (foundPresenters.Length == 0)
                return default(T);

            if (_requiredView != null)
            {
                var views = _presenters[foundPresenters[0]];
                // This throws only when the presenter has a view of the required view's runtime
                // type but not the required instance itself; a presenter with no such view passes.
                if (views.FirstOrDefault(view => view.GetType() == _requiredView.GetType()) != null &&
                    views.FirstOrDefault(view => view == _requiredView) == null)
                {
                    ThrowDetailedException<T>("Presenter exists, but has not been created with the required view", _requiredView.GetType());
                }
            }

            return foundPresenters[0];
        }

        private Lazy<T> WithCheck<T>(T presenter) where T : IInitializablePresenter
        {
            // Return checking wrapper
            return new Lazy<T>(() =>
            {
                // Lazy caches the value, so the check runs only on the first Value access.
                CheckIfPresenterIsInitialized(presenter);
                return presenter;
            });
        }

        private void CheckIfPresenterIsInitialized(IInitializablePresenter presenter)
        {
            if (!_isInitialized)
                throw new ApplicationException("PresenterLocator must be initialized at this point. You are probably calling Presenter methods in IView.Initialize().");
            if (presenter == null)
                throw new ApplicationException("Presenter must exist at the point. Logic error.");
            if (!presenter.Initialized)
                throw new ApplicationException("Presenter must exist be initialized at this point. You are probably calling Presenter methods in IView.Initialize().");
        }

        private void PrintPresenterGroupInfo()
        {
            var firstView = _presenters.Values.FirstOrDefault()?.FirstOrDefault();
        }

        private void PrintPresenterInitInfo()
        {
            PrintPresenterGroupInfo();

            foreach (var item in _presenters.Reverse())
            {
                foreach (var view in item.Value)
                {
                }
            }
        }

        private void PrintPresenterReleaseInfo()
        {
            PrintPresenterGroupInfo();
        }

        private static void ThrowDetailedException<TPresenter>(string message, Type paramType = null)
        {
            // For example, the message "All presenters must be unique" for type FooPresenter with
            // no parameter gives "All presenters must be unique: Presenter = FooPresenter".
            var paramInfo = paramType != null ? "; Parameter = " + paramType.Name : "";
            throw new ArgumentException(message + ": Presenter = " + typeof(TPresenter).Name + paramInfo);
        }
    }
}
