/*
 * Creates WinForms windows behind view interfaces, tracks them and ties them to presenter
 * locators. The constructor scans the UI assembly and maps each top-level IWindowView interface to
 * the one Form type that implements it. CreateWindowWithoutLocator builds that Form, wraps it in a
 * WindowLink and registers the link in Links; the creation methods then attach a PresenterLocator.
 * Standalone windows get a fresh locator, windows made together by CreateGrouppedWindows share
 * one, and later CreateWindow calls for that group chain to it. Closing a window removes its link,
 * and most reads and writes of Links lock the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;

namespace EvraRen.UI.Base.Services
{
    /// <summary>
    /// Links returns the live list rather than a copy, so callers see windows being added and
    /// removed.
    /// </summary>
    public sealed class WindowManager : SingleInstanceClass<WindowManager>, IViewFactory
    {
        public IList<WindowLink> Links
        {
            get { return _links; }
        }

        private readonly IList<WindowLink> _links = new List<WindowLink>();

        /// <summary>
        /// The interface-to-form map is built here, so an invalid window type in the UI assembly
        /// fails at construction instead of at the first window request.
        /// </summary>
        public WindowManager(Assembly uiAssembly, SingleObjectContainer<IApplicationUiServices> appServices)
        {
            if (uiAssembly == null)
            {
                throw new ArgumentNullException("uiAssembly");
            }

            _windowToFormType = GetInterfaceToFormTypeMap(uiAssembly);
            _appServices = appServices ?? throw new ArgumentNullException("appServices");
        }

        /// <summary>
        /// A SceneGroupIndex other than -1 requires a group that already exists, and every link in
        /// it must report the same PrimaryLocatorOrSelf. For example, if group 2 was created with
        /// windows A and B sharing locator L, a new window in group 2 gets a locator whose primary
        /// is L.
        /// </summary>
        public T CreateWindow<T>(WindowId id) where T : class, IWindowView
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            PresenterLocator? groupLocator = null;

            if (id.SceneGroupIndex != -1)
            {
                var groupLinks = GetWindowLinksByGroupId(id.SceneGroupIndex);

                if (groupLinks.Length == 0)
                {
                    throw new ArgumentException("Specified group does not exist. Create one by calling CreateGrouppedWindows().");
                }

                PresenterLocator?[] primaryLocators = groupLinks.Select(groupLink => groupLink.Locator.PrimaryLocatorOrSelf).ToArray();

                // all windows should meet on the same locator for one scene
                if (primaryLocators.Distinct().Count() != 1)
                {
                    throw new InvalidOperationException("Windows within the specified group contain distinct locators.");
                }

                groupLocator = primaryLocators[0];
            }
            
            return CreateWindow<T>(id, groupLocator);
        }

        /// <summary>
        /// The window always gets a fresh locator with no primary, even when id carries a group
        /// index. That index is still stored, so GetWindowsByGroupId will list the window.
        /// </summary>
        public T CreateStandaloneWindow<T>(WindowId id) where T : class, IWindowView
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            return CreateWindow<T>(id, null);
        }

        /// <summary>
        /// Order matters here: the link is registered first, the locator then receives the link's
        /// views, and only after that is the link initialized with the locator.
        /// </summary>
        private T CreateWindow<T>(
            WindowId id,
            PresenterLocator? primarySharedLocator
            ) where T : class, IWindowView
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            // make sure the window id has the indexed type
            var indexedId = new WindowId(typeof(T), id.CamStorageIndex, id.CameraCount, id.IsCameraOrSceneThermal,
                                             id.ProjectType, id.SceneType, id.SceneGroupIndex);

            var link = CreateWindowWithoutLocator(indexedId);
            // With a null primarySharedLocator the new locator stands alone; otherwise it is
            // chained to the group's locator.
            var locator = new PresenterLocator(primarySharedLocator, _appServices);
            locator.AddViews(link.Views);
            link.Initialize(locator);
            // The cast works only if the form resolved for typeof(T) implements T.
            return (T)link.Window;
        }

        /// <summary>
        /// Empty input does nothing. All ids must share one group index, that index must not be -1,
        /// and it must not already be in use. For example, indexes 3,3,3 pass, 3,3,4 throw
        /// ArgumentException, and -1,-1 throw InvalidOperationException.
        /// </summary>
        public void CreateGrouppedWindows(params WindowId[] ids)
        {
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }

            if (ids.Length == 0)
            {
                return;
            }

            var groupId = ids[0].SceneGroupIndex;
            
            if (ids.Any(id => id.SceneGroupIndex != groupId))
            {
                throw new ArgumentException("All group ids must be the same.", "ids");
            }

            if (groupId == -1)
            {
                throw new InvalidOperationException("Group id must be valid.");
            }

            if (GetWindowsByGroupId(groupId).Length > 0)
            {
                throw new InvalidOperationException("Specified groupId already exists.");
            }

            // Every form is created and added to Links before the shared locator exists.
            var groupLinks = ids.Select(CreateWindowWithoutLocator).ToArray();

            // we need a locator which is shared among all views
            var groupLocator = new PresenterLocator(null, _appServices);

            // group locator creates views and presenters for all windows
            groupLinks.ForEach(link => { groupLocator.AddViews(link.Views); });
            // Links are initialized only after the locator holds the views of the whole group.
            groupLinks.ForEach(link => {  link.Initialize(groupLocator); });
        }

        /// <summary>
        /// The result is a snapshot taken under the lock. It includes every window whose form
        /// implements T, not only windows created for T.
        /// </summary>
        public T[] GetWindowsOfType<T>() where T : class, IWindowView
        {
            lock (Links)
            {
                return Links.Select(link => link.Window).OfType<T>().ToArray();
            }
        }

        /// <summary>
        /// A groupId of -1 throws ArgumentException through GetWindowLinksByGroupId.
        /// </summary>
        public IWindowView[] GetWindowsByGroupId(int groupId)
        {
            return GetWindowLinksByGroupId(groupId).Select(link => link.Window).ToArray();
        }

        /// <summary>
        /// Ids are widened to whole groups, and each distinct locator is released once, so windows
        /// that share a locator do not release it twice. Ids with no registered window are skipped.
        /// </summary>
        public void ReleaseWindows(params WindowId[] ids)
        {
            GetWindowLinks(ids).Select(link => link.Locator).Distinct().ToArray().ForEach(
                locator => { locator.ReleasePresentersIfInitialized(); });
        }

        /// <summary>
        /// Calls sender's WindowId setter which all subscribers receive.
        /// </summary>
        public void ChangeWindowId<T>(WindowId newId) where T : class, IWindowView
        {
            var windowIds = GetWindowsOfType<T>().Select(win => win.Id).ToArray();

            // Exactly one window of type T must exist; none or several throw.
            if (windowIds.Length != 1)
            {
                throw new ArgumentException("WindowId can be changed for unique windows only.");
            }

            var link = GetWindowLinkById(windowIds[0]);
            
            // The link is found by the old id, and then every view of that window gets newId.
            link.Views.ForEach(view => { view.Id = newId; });
        }

        /// <summary>
        /// As in ReleaseWindows, ids are widened to whole groups. Each link is reinitialized first,
        /// and then each distinct locator initializes its presenters once.
        /// </summary>
        public void InitializeWindows(params WindowId[] ids)
        {
            var links = GetWindowLinks(ids);

            links.ForEach( link => { link.Reinitialize(); });

            links.Select(link => link.Locator).Distinct().ToArray().ForEach(locator => { locator.InitializePresentersIfNotInitialized(); });
        }

        /// <summary>
        /// Exactly one registered ICommonApplicationMainView is required, and method runs through
        /// its Link with RunBlocking. If that Link is null, nothing runs.
        /// </summary>
        public void RunOnUiThread(Action method)
        {
            var mainviews = GetWindowsOfType<ICommonApplicationMainView>();

            if (mainviews.Length == 0)
            {
                throw new NullReferenceException("IMainView was not found.");
            }

            if (mainviews.Length > 1)
            {
                throw new InvalidProgramException("Program can have only one IMainView.");
            }

            mainviews[0].Link?.RunBlocking(method);
        }

        /// <summary>
        /// A duplicate id is rejected before any form is created, so a second call with an equal id
        /// throws.
        /// </summary>
        private WindowLink CreateWindowWithoutLocator(WindowId id)
        {
            if (GetWindowLinkById(id) != null)
            {
                throw new ArgumentException("Window with the same id already exists.");
            }

            // make sure the type for lookup is generic if applicable
            var type = id.ViewType.GetGenericTypeDefinitionIfApplicable();

            if (!_windowToFormType.ContainsKey(type))
            {
                throw new ApplicationException("The specified type is not a top level interface derived from IWindow or was not found in the assembly.");
            }

            // make sure the resulting type is concrete if T is generic
            var formType = _windowToFormType[id.ViewType.GetGenericTypeDefinitionIfApplicable()].GetConcreteTypeFromGenericTypeIfApplicable(id.ViewType);

            // Activator.CreateInstance needs the form type to have a public parameterless
            // constructor.
            var window = (Form)Activator.CreateInstance(formType)!;
            var link = new WindowLink(id, window);
            // This subscription lets Link_WindowClosed remove the link when the window closes.
            link.WindowClosed += Link_WindowClosed;

            lock (Links)
            {
                Links.Add(link);
            }

            // Link_WindowClosed later removes the same view type from InstanceChecker.
            InstanceChecker.Instance.Add(id.ViewType);
            return link;
        }

        /// <summary>
        /// Ids are compared with ==, so matching follows WindowId's equality. No match returns
        /// null, and more than one match throws.
        /// </summary>
        private WindowLink? GetWindowLinkById(WindowId id)
        {
            WindowLink[] links;

            lock (Links)
            {
                links = Links.Where(link => link.Window.Id == id).ToArray();
            }

            if (links.Length == 0)
            {
                return null;
            }

            if (links.Length > 1)
            {
                throw new ArgumentException("More than one links found. Somehow more windows with the same id have been created.");
            }

            return links[0];
        }

        /// <summary>
        /// Throughout this class, -1 means the window belongs to no group.
        /// </summary>
        private WindowLink[] GetWindowLinksByGroupId(int groupId)
        {
            if (groupId == -1)
            {
                throw new ArgumentException("Valid groupId must be specified.");
            }

            lock (Links)
            {
                return Links.Where(link => link.Window.Id.SceneGroupIndex == groupId).ToArray();
            }
        }

        /// <summary>
        /// For example, ids naming window A in group 5 and ungrouped window C return A, C and every
        /// other window in group 5, each listed once because of Distinct.
        /// </summary>
        private WindowLink[] GetWindowLinks(params WindowId[] ids)
        {
            // find all found links
            var firstLinks = ids.Select(GetWindowLinkById).OfType<WindowLink>().ToArray();

            // add links and find more links if they belong to already found group links
            var secondLinks = new List<WindowLink>();

            foreach (var link in firstLinks)
            {
                int groupId = link.Window.Id.SceneGroupIndex;

                if (groupId != -1)
                {
                    secondLinks.AddRange(GetWindowLinksByGroupId(groupId));
                }
            }

            return firstLinks.Concat(secondLinks).Distinct().ToArray();
        }

        /// <summary>
        /// The sender is cast to IWindowView to read its id. The handler unsubscribes itself,
        /// removes the link and releases the view type, and it throws if the window was already
        /// removed.
        /// </summary>
        private void Link_WindowClosed(object? sender, EventArgs e)
        {
            var link = GetWindowLinkById(((IWindowView)sender!).Id);

            if (link == null)
            {
                throw new ArgumentException("Specified window has already been removed from the manager.");
            }

            link.WindowClosed -= Link_WindowClosed;

            lock (Links)
            {
                Links.Remove(link);
            }

            InstanceChecker.Instance.Remove(link.Window.Id.ViewType);
        }

        /// <summary>
        /// Every type in the assembly that is assignable to IWindowView must derive from Form. It
        /// must also implement exactly one top-level interface assignable to IWindowView, and no
        /// two types may map to the same key. Any violation throws ApplicationException, so one bad
        /// type stops the whole scan.
        /// </summary>
        private static IDictionary<Type, Type> GetInterfaceToFormTypeMap(Assembly uiAssembly)
        {
            var map = new Dictionary<Type, Type>();

            foreach (var type in uiAssembly.GetTypes())
            {
                var winType = typeof(IWindowView);
                
                if (winType.IsAssignableFrom(type))
                {
                    // the type must be in inherited from Form
                    if (!typeof(Form).IsAssignableFrom(type))
                    {
                        throw new ApplicationException("The concrete type must be derived from Form.");
                    }

                    // the type must implement exactly one interface derived from IWindow
                    var winTypes = type.GetTopLevelInterfaces().Where(item => winType.IsAssignableFrom(item)).ToArray();
                    
                    if (winTypes.Length != 1)
                    {
                        throw new ApplicationException("The window type does not implement exactly one interface.");
                    }

                    // the map holds generic version if applicable
                    var retType = winTypes[0].GetGenericTypeDefinitionIfApplicable();

                    if (map.ContainsKey(retType))
                    {
                        throw new ApplicationException("There is more than one type which implements the same top level interface.");
                    }

                    map.Add(retType, type);
                }
            }

            return map;
        }

        /// <summary>
        /// This container is handed to every PresenterLocator the manager creates.
        /// </summary>
        private readonly SingleObjectContainer<IApplicationUiServices> _appServices;
        /// <summary>
        /// The map is keyed by view interface, using its generic definition where applicable, and
        /// CreateWindowWithoutLocator reads it to choose the form type.
        /// </summary>
        private readonly IDictionary<Type, Type> _windowToFormType;
    }
}
