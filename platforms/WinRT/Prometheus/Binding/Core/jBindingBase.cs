/*
 * Connects one property of a XAML element to a property path on its data context and keeps the two
 * in step in both directions. Follow hooks the element's Loaded and Unloaded events. On Loaded,
 * the binding attaches itself through the UIElement setter, which picks a default element property
 * and subscribes to control events according to Mode, and then Bind takes the element's
 * DataContext and calls FromData. Control events call ToData and PropertyChanged events along the
 * dotted Path call FromData; both are virtual and empty here, so subclasses supply the actual
 * value transfer. Every binding shares the static registries for control initializers and default
 * property paths, and Unloaded tears everything down through Kill.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Prometheus.TypeUtility;
using Prometheus.UIUtility;

#endregion

// ReSharper disable once CheckNamespace
namespace Prometheus.Binding.Core
{
    public abstract class jBindingBase
    {
        /// <summary>
        /// Maps each binding whose element has loaded to that element; an entry is added on Loaded
        /// and removed in Kill.
        /// </summary>
        internal static readonly Dictionary<jBindingBase, FrameworkElement> BoundControls;

        /// <summary>
        /// For each control type, the action that subscribes (true) or unsubscribes (false) that
        /// control's change events for a binding in Default mode; it is looked up from the
        /// element's type upward through its base types.
        /// </summary>
        private static readonly Dictionary<Type, Action<UIElement, bool, jBindingBase>>
            RegisteredControlsForBindingInitialization;

        /// <summary>
        /// For each element type, the element property used when ElementPropertyPath is left empty;
        /// it is searched the same way, most derived type first.
        /// </summary>
        private static readonly Dictionary<Type, string> RegisteredDefaultPropertyPathes;
        private object _currentDataContext;
        private jBindingTriggerMode _mode;
        private proFormBase _proFormBase;
        /// <summary>
        /// Set after the first ancestor search so that a missing form is not searched for again;
        /// Kill clears it together with the cached form.
        /// </summary>
        private bool _isFormSearched;

        /// <summary>
        /// Holds the value handed over by ProcessValueToData just before ToData runs;
        /// EventArgs.Empty is its starting value and this class assigns it nowhere else.
        /// </summary>
        protected object JustChangedValue = EventArgs.Empty;

        /// <summary>
        /// Maps each observed object on the Path chain to the part of Path that is still to be
        /// resolved from that object.
        /// </summary>
        protected Dictionary<INotifyPropertyChanged, string> HandlingContext =
            new Dictionary<INotifyPropertyChanged, string>();

        protected FrameworkElement uiElement;

        /// <summary>
        /// Runs the built-in registrations once, before any binding exists, so every instance sees
        /// the default paths and initializers.
        /// </summary>
        static jBindingBase()
        {
            BoundControls = new Dictionary<jBindingBase, FrameworkElement>();
            RegisteredControlsForBindingInitialization =
                new Dictionary<Type, Action<UIElement, bool, jBindingBase>>(10);
            RegisteredDefaultPropertyPathes = new Dictionary<Type, string>(10);
            RegisterDefaultPropertyPathesForBuiltInElements();
            RegisterControlInitializing();
        }

        protected jBindingBase(string elementPropertyPath, string dataContextPropertyPath)
        {
            ElementPropertyPath = elementPropertyPath;
            Path = dataContextPropertyPath;
        }


        public string BindingGroup { get; set; }

        public string ElementPropertyPath { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Returns the nearest proFormBase ancestor of the element, searched for only once. If no
        /// element is attached at the first access, the search is still marked done and null is
        /// returned until Kill resets the flag.
        /// </summary>
        protected internal proFormBase ProFormBase
        {
	        get
	        {
		        if (_proFormBase == null && !_isFormSearched)
		        {
					_isFormSearched = true;
					if(uiElement != null)
			        _proFormBase = UIHelper.FindAncestor<proFormBase>(uiElement);
				}
		        return _proFormBase;
	        }
        }

        public virtual FrameworkElement UIElement
        {
            get { return uiElement; }
            // The default property path is resolved before the new element is stored. Handlers are
            // removed while the field still holds the old element, because RemoveEventHandlers
            // acts on the field; they are then added to the new element under the current Mode.
            internal set
            {
                if (value != null)
                    if (string.IsNullOrEmpty(ElementPropertyPath))
                    {
                        ElementPropertyPath = GetDefaultElementPropertyPath(value);
                    }
                if (uiElement != null)
                {
                    RemoveEventHandlers();
                }
                uiElement = value;
                SetEventHandlers();
                if (value != null)
                {
                    // A binding to Visibility collapses the element, and one to IsEnabled disables
                    // a Control, as soon as it is attached and before any value has come from
                    // data.
                    if (ElementPropertyPath == "Visibility") value.Visibility = Visibility.Collapsed;
                    if ((ElementPropertyPath == "IsEnabled") && (value is Control))
                    {
                        ((Control) value).IsEnabled = false;
                    }
                }
            }
        }

        public jBindingTriggerMode Mode
        {
            get { return _mode; }
            // Handlers registered under the old mode are removed first, so switching Mode never
            // leaves subscriptions of both modes on the element.
            set
            {
                RemoveEventHandlers();
                _mode = value;
                SetEventHandlers();
            }
        }

        internal object CurrentDataContext
        {
            get { return _currentDataContext; }
            // The old chain is unhooked using the current Path before the value changes, and the
            // new chain is hooked afterwards. Only then is the subclass told about the change,
            // with the previous context.
            set
            {
                var oldDataContext = _currentDataContext;
                RemoveHandlerForPropertyChangedEvent();
                _currentDataContext = value;
                SetHandlerForPropertyChangedEvent();
                CurrentDataContextChanged(oldDataContext);
            }
        }


        /// <summary>
        /// Mirrors SetEventHandlers case by case; OnUpdateCall never subscribes, so it has nothing
        /// to remove.
        /// </summary>
        private void RemoveEventHandlers()
        {
            if (uiElement != null)
            {
                switch (Mode)
                {
                    case jBindingTriggerMode.Default:
                        ProcessInitializationForRegisteredControl(uiElement, false);
                        break;

                    case jBindingTriggerMode.OnUpdateCall:
                        break;
                    case jBindingTriggerMode.OnKeyUpAndLostFocus:
                        SetupToKeyUpAndLostFocus(false);
                        break;
                    case jBindingTriggerMode.OnFocusChanged:
                        SetupToKeyUpAndLostFocus(false, false);
                        break;
                }
            }

        }


        /// <summary>
        /// A null DataContext keeps the previous context instead of clearing it. FromData runs in
        /// either case, and nothing happens when no element is attached.
        /// </summary>
        public virtual void Bind()
        {
            if (uiElement != null)
            {
                if (uiElement.DataContext != null)
                {
                    CurrentDataContext = uiElement.DataContext;
                }
                FromData();
            }
        }

        /// <summary>
        /// Unbind runs first because it unhooks the data chain only while an element is still
        /// attached. Then the registry entry and the cached form are dropped, and setting UIElement
        /// to null removes the control handlers. FromData afterwards runs with no element attached,
        /// so overrides must accept a null uiElement.
        /// </summary>
        public virtual void Kill()
        {
            Unbind();
            BoundControls.Remove(this);
	        _proFormBase = null;
	        _isFormSearched = false;
			UIElement = null;
	        FromData();
        }


        protected virtual void CurrentDataContextChanged(object oldDataContext)
        {
        }


        /// <summary>
        /// Clearing the context through the property unhooks every PropertyChanged handler; with no
        /// element attached, this does nothing.
        /// </summary>
        internal virtual void Unbind()
        {
            if (uiElement != null)
            {
                CurrentDataContext = null;
            }
        }

        private void UiElementOnDataContextChanged(object sender,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            Bind();
        }



       /// <summary>
       /// BoundControls.Add throws if this binding is already registered, for example when Loaded
       /// fires again before an Unloaded has reached Kill. In design mode the element is attached
       /// but no data is read.
       /// </summary>
       private void onUiElement_Loaded(object sender, RoutedEventArgs e)
        {
            var uiElement = (FrameworkElement) sender;
            BoundControls.Add(this, uiElement);
            UIElement = uiElement;
            if (!UIHelper.IsInDesignMode(UIElement))
            {
                Bind();
            }
        }

        /// <summary>
        /// Kill is skipped in design mode and when no element is attached.
        /// </summary>
        private void onUIElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UIElement != null)
                if (!UIHelper.IsInDesignMode(UIElement))
                {
                    Kill();
                }
        }

        /// <summary>
        /// Default mode subscribes whatever the registry holds for the control type.
        /// OnKeyUpAndLostFocus uses KeyUp and LostFocus, OnFocusChanged uses only LostFocus, and
        /// OnUpdateCall uses none, which leaves updates to UpdateSource or ProcessValueToData.
        /// </summary>
        private void SetEventHandlers()
        {
            if (uiElement != null)
            {
                switch (Mode)
                {
                    case jBindingTriggerMode.Default:
                        ProcessInitializationForRegisteredControl(uiElement, true);
                        break;

                    case jBindingTriggerMode.OnUpdateCall:
                        break;
                    case jBindingTriggerMode.OnKeyUpAndLostFocus:
                        SetupToKeyUpAndLostFocus(true);
                        break;
                    case jBindingTriggerMode.OnFocusChanged:
                        SetupToKeyUpAndLostFocus(true, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the lifetime events are hooked here; the element itself is attached when Loaded
        /// fires.
        /// </summary>
        internal void Follow(FrameworkElement element)
        {
            element.Loaded += onUiElement_Loaded;
            element.Unloaded += onUIElement_Unloaded;
        }


        /// <summary>
        /// LostFocus is always handled, and KeyUp only when setupForKeyUp is true. Removal must
        /// pass the same flags that were used when adding.
        /// </summary>
        private void SetupToKeyUpAndLostFocus(bool isInitializaing, bool setupForKeyUp = true)
        {
            if (setupForKeyUp)
            {
                if (isInitializaing)
                {
                    uiElement.KeyUp += Element_KeyUp;
                }
                else uiElement.KeyUp -= Element_KeyUp;
            }
            if (isInitializaing)
            {
                uiElement.LostFocus += Element_FocusChanged;
            }
            else uiElement.LostFocus -= Element_FocusChanged;
        }


        protected virtual void FromData()
        {
        }

        protected virtual void ToData()
        {
        }

        /// <summary>
        /// Lets a subclass's ToData read the incoming value through JustChangedValue, as the
        /// selector handler does.
        /// </summary>
        public void ProcessValueToData(object value)
        {
            JustChangedValue = value;
            ToData();
        }

        private void Element_FocusChanged(object sender, RoutedEventArgs e)
        {
            ToData();
        }

        private void Element_KeyUp(object sender, KeyRoutedEventArgs e)
        {
            ToData();
        }


        /// <summary>
        /// Walks from the element's runtime type up through its base types and uses the first
        /// registered initializer, so a more specific registration wins. Example: a TextBox finds
        /// its own TextChanged entry, a CheckBox reaches ButtonBase and uses Click, and a Grid
        /// falls back to UIElement with KeyUp and LostFocus. UIElement is registered at startup and
        /// entries can only be replaced, so a FrameworkElement never reaches the throw.
        /// </summary>
        private void ProcessInitializationForRegisteredControl(FrameworkElement frameworkElement, bool isInitializaing)
        {
            {
                var type = frameworkElement.GetType();
                do
                {
                    if (RegisteredControlsForBindingInitialization.ContainsKey(type))
                    {
                        var initilizer = RegisteredControlsForBindingInitialization[type];
                        initilizer(frameworkElement, isInitializaing, this);
                        return;
                    }
                    type = type.GetTypeInfo().BaseType;
                } while (type != null);
                throw new InvalidOperationException("There is no default initialization action for control " +
                                                    frameworkElement.GetType());
            }
        }


        /// <summary>
        /// Registering a type again replaces its action, unless reReregisterIfExists is false, in
        /// which case it throws.
        /// </summary>
        public static void RegisterControlForBindingInitialization<TElType>(
            Action<UIElement, bool, jBindingBase> initializationAction, bool reReregisterIfExists = true) where TElType : UIElement
        {
            var type = typeof (TElType);
            if (RegisteredControlsForBindingInitialization.ContainsKey(type))
            {
                if (!reReregisterIfExists) throw new InvalidOperationException("Element is already registered for initialization");
                RegisteredControlsForBindingInitialization.Remove(type);
            }
            RegisteredControlsForBindingInitialization.Add(type, initializationAction);
        }

        /// <summary>
        /// Follows the same replace-or-throw rule as RegisterControlForBindingInitialization.
        /// </summary>
        public static void RegisterDefaultElementPropertyPath<TElType>(string propertyPath, bool reReregisterIfExists = true) where TElType : UIElement
        {
            var type = typeof (TElType);
            if (RegisteredDefaultPropertyPathes.ContainsKey(type))
            {
                if (!reReregisterIfExists) throw new InvalidOperationException("Element is already registered for default property path");
                RegisteredDefaultPropertyPathes.Remove(type);
            }
            RegisteredDefaultPropertyPathes.Add(type, propertyPath);
        }


        private static void RegisterControlInitializing()
        {
            // Serves as the fallback for any element without a more specific entry: it hooks KeyUp
            // and LostFocus.
            RegisterControlForBindingInitialization<UIElement>((control, isInitializing, binding) => binding.SetupToKeyUpAndLostFocus(isInitializing, true));
            RegisterControlForBindingInitialization<Selector>((control, isInitializing, binding) =>
            {
                var element = (Selector) control;
                if (isInitializing)
                {
                    element.SelectionChanged += binding.ElementAsSelector_SelectionChanged;
                }
                else
                {
                    element.SelectionChanged -= binding.ElementAsSelector_SelectionChanged;
                }
            },false);
            RegisterControlForBindingInitialization<ButtonBase>((control, isInitializing, binding) =>
            {
                var button = (ButtonBase) control;
                if (isInitializing) button.Click += binding.Element_MouseClick;
                else
                {
                    button.Click -= binding.Element_MouseClick;
                }
            });
            RegisterControlForBindingInitialization<TextBox>((element, isInitializing, binding) =>
            {
                var textBox = (TextBox) element;
                if (isInitializing)
                {
                    textBox.TextChanged += binding.TextBoxOnTextChanged;
                }
                else
                {
                    textBox.TextChanged -= binding.TextBoxOnTextChanged;
                }
            });
        }

        private void TextBoxOnTextChanged(object sender, TextChangedEventArgs e)
        {
            ToData();
        }


        private void Element_MouseClick(object sender, RoutedEventArgs e)
        {
            ToData();
        }

        /// <summary>
        /// Pushes the SelectedValuePath property of the first newly selected item to the data. When
        /// nothing was added, such as when the selection is cleared, indexing the empty AddedItems
        /// throws an out-of-range exception. The catch blocks then drop the event and the data is
        /// left unchanged.
        /// </summary>
        private void ElementAsSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selector = (Selector) sender;
                var itemValue = TypeExpanderExtension.GetProperty(e.AddedItems[0], selector.SelectedValuePath);
                ProcessValueToData(itemValue);
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// The registration order does not matter, because lookup picks the most derived registered
        /// type; CheckBox and RadioButton therefore get IsChecked rather than the Content
        /// registered for ButtonBase.
        /// </summary>
        private static void RegisterDefaultPropertyPathesForBuiltInElements()
        {
            RegisterDefaultElementPropertyPath<TextBlock>("Text");
            RegisterDefaultElementPropertyPath<TextBox>("Text");
            RegisterDefaultElementPropertyPath<Selector>("SelectedValue");
            RegisterDefaultElementPropertyPath<CheckBox>("IsChecked");
            RegisterDefaultElementPropertyPath<RadioButton>("IsChecked");
            RegisterDefaultElementPropertyPath<ButtonBase>("Content");
            RegisterDefaultElementPropertyPath<Image>("Source");
        }


        private static string SearchForUIElementDefaultPropertyPath(Type type)
        {
            do
            {
                if (RegisteredDefaultPropertyPathes.ContainsKey(type))
                {
                    return RegisteredDefaultPropertyPathes[type];
                }
                type = type.GetTypeInfo().BaseType;
            } while (type != null);
            return null;
        }

        /// <summary>
        /// Tries the registry along the type hierarchy first, then UIHelper.GetDefaultElementPath,
        /// then an exception. The exception is raised only when an element is already attached and
        /// not in design mode; otherwise null is returned.
        /// </summary>
        protected virtual string GetDefaultElementPropertyPath(FrameworkElement element)
        {
            var type = element.GetType();
            var result = SearchForUIElementDefaultPropertyPath(type);
            if (result != null) return result;
            var path = UIHelper.GetDefaultElementPath(element);
            if (path != null)
            {
                return path;
            }
            if (UIElement != null)
                if (!UIHelper.IsInDesignMode(UIElement))
                {
                    throw new KeyNotFoundException("You must register default property for " + type.FullName);
                }
            return null;
        }


        /// <summary>
        /// Raised from the PropertyChanged handler just before the target is refreshed, with the
        /// original sender and arguments.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> DataContextPropertyChanged;

        private void SetHandlerForPropertyChangedEvent()
        {
            if (_currentDataContext != null)
            {
                BindPropertyChanged(_currentDataContext, Path);
            }
        }



        /// <summary>
        /// Hooks the given object together with the whole remaining path, then resolves the first
        /// segment and recurses on the rest. Example: "Customer.Address.City" hooks the root, then
        /// the Customer value with "Address.City", then its Address with "City", and stops there
        /// because no dot remains. A null intermediate value ends the walk, and objects that do not
        /// notify are passed through without a handler.
        /// </summary>
        private void BindPropertyChanged(object currentDataContext, string path)
        {
            if (path == null) path = string.Empty;
            SimpleBindPropertyChanged(currentDataContext, path);
            var firstDotIndex = path.IndexOf(".", StringComparison.Ordinal);
            if (firstDotIndex == -1 || currentDataContext == null) return;
            var propertyName = path.Substring(0, firstDotIndex);
            var newContext = currentDataContext.GetProperty(propertyName);
            var newPath = path.Substring(firstDotIndex + 1);
            BindPropertyChanged(newContext, newPath);
        }


        /// <summary>
        /// Looks up the path stored for the sender; events from objects not in HandlingContext are
        /// ignored, and so are events for other properties. Example with Path
        /// "Customer.Address.City": the Address object raising "City" only refreshes, while the
        /// root raising "Customer" first rehooks the chain so that the new Customer and its Address
        /// are observed.
        /// </summary>
        private void dataContext_PropertyChanging(object sender, PropertyChangedEventArgs e)
        {
            string path;
            var dataContext = sender as INotifyPropertyChanged;
            if (dataContext != null)
                if (HandlingContext.TryGetValue(dataContext, out path))
                {
                    // An empty stored path means the whole object is the source, so any property
                    // change refreshes the target. A change of the first step replaces the value
                    // or an object on the way to it; in the latter case the chain is hooked again.
                    if (path.Split('.')[0] == e.PropertyName || string.IsNullOrEmpty(path))
                    {
                        // A rehook is needed only when further observed objects hang below the
                        // changed property.
                        if (path.Contains("."))
                        {
                            RemoveHandlerForPropertyChangedEvent();
                            SetHandlerForPropertyChangedEvent();
                        }
                        InvokeDataContextPropertyChanged(sender, e);
                        dataContext_PropertyChanged(sender, e);
                    }
                }
        }


        /// <summary>
        /// By default a source change refreshes the element from data; overrides can change what a
        /// source change does.
        /// </summary>
        protected virtual void dataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTarget();
        }

        public void UpdateTarget()
        {
            FromData();
        }


        public void UpdateSource()
        {
            ToData();
        }

        protected void InvokeDataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = DataContextPropertyChanged;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Dictionary.Add throws if the same object is already hooked, for example when it appears
        /// twice on one chain.
        /// </summary>
        private void SimpleBindPropertyChanged(object currentDataContext, string path)
        {
            var dataContext = currentDataContext as INotifyPropertyChanged;
            if (dataContext != null)
            {
                dataContext.PropertyChanged += dataContext_PropertyChanging;
                HandlingContext.Add(dataContext, path);
            }
        }


        /// <summary>
        /// Must walk exactly the same objects as BindPropertyChanged. If an intermediate property
        /// changed since binding, the walk reaches the new object;
        /// RemoveHandlerForPropertyChangedEvent unhooks the old one, left in HandlingContext.
        /// </summary>
        private void UnbindPropertyChanged(object currentDataContext, string path)
        {
            if (path == null) path = string.Empty;
            SimpleUnbindPropertyChanged(currentDataContext);
            var firstDotIndex = path.IndexOf(".", StringComparison.Ordinal);
            if (firstDotIndex == -1 || currentDataContext == null) return;
            var propertyName = path.Substring(0, firstDotIndex);
            var newContext = currentDataContext.GetProperty(propertyName);
            var newPath = path.Substring(firstDotIndex + 1);
            UnbindPropertyChanged(newContext, newPath);
        }


        private void SimpleUnbindPropertyChanged(object currentDataContext)
        {
            var dataContext = currentDataContext as INotifyPropertyChanged;
            if (dataContext != null)
            {
                dataContext.PropertyChanged -= dataContext_PropertyChanging;
                HandlingContext.Remove(dataContext);
            }
        }

        /// <summary>
        /// After the path walk, any object still in HandlingContext, such as one replaced on the
        /// chain since it was hooked, is unhooked as well. The keys are copied into a list first
        /// because SimpleUnbindPropertyChanged removes entries from the dictionary that would
        /// otherwise be under enumeration.
        /// </summary>
        private void RemoveHandlerForPropertyChangedEvent()
        {
            if (_currentDataContext != null)
            {
                UnbindPropertyChanged(_currentDataContext, Path);
            }
            foreach (var dataContext in new List<INotifyPropertyChanged>(HandlingContext.Keys)) SimpleUnbindPropertyChanged(dataContext);
        }

        
    }
}
