/*
 * Links one property of a WPF element to a property path on its DataContext and moves values
 * between them. Follow subscribes to the element's Loaded and Unloaded events. Loaded records the
 * pair in BoundControls, assigns UIElement and calls Bind, while Unloaded calls Kill to undo all
 * of it. Assigning UIElement or Mode hooks the element events chosen by the trigger mode, and
 * those events call the virtual ToData. PropertyChanged notifications from the objects at each
 * step of the dotted Path call the virtual FromData. Two static registries, filled in the static
 * constructor, supply per-type default element properties and per-type event hookups, each found
 * by walking base types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Prometheus.TypeUtility;
using Prometheus.UIUtility;

namespace Prometheus.Binding.Core
{
    /// <summary>
    /// Derived classes supply FromData and ToData. This base decides when they run and keeps the
    /// subscriptions on the element and on the data objects paired, so that each hook is undone by
    /// a matching unhook.
    /// </summary>
    public abstract class jBindingBase
    {
        /// <summary>
        /// Shared by all bindings. An entry is added when an element loads and removed in Kill.
        /// Because Dictionary.Add is used, a binding can hold only one entry at a time, and a
        /// second add before Kill throws ArgumentException.
        /// </summary>
        internal static readonly Dictionary<jBindingBase, FrameworkElement> BoundControls = new Dictionary<jBindingBase, FrameworkElement>();
        /// <summary>
        /// Maps an element type to the action that hooks (true) or unhooks (false) its change
        /// events in Default mode. Lookup walks from the element's runtime type up its base types,
        /// so the most derived registered type wins.
        /// </summary>
        private static readonly Dictionary<Type, Action<UIElement, bool, jBindingBase>> RegisteredControlsForBindingInitialization = new Dictionary<Type, Action<UIElement, bool, jBindingBase>>(10);
        /// <summary>
        /// Maps an element type to the property name used when ElementPropertyPath is empty. It is
        /// searched the same way, from the exact type up through its base types.
        /// </summary>
        private static readonly Dictionary<Type, string> RegisteredDefaultPropertyPathes = new Dictionary<Type, string>(10);

        /// <summary>
        /// Holds the value last handed over by ProcessValueToData for ToData to read. It starts as
        /// EventArgs.Empty, which no handler here ever stores, and it is not cleared after ToData
        /// runs.
        /// </summary>
        protected object JustChangedValue = EventArgs.Empty;
        /// <summary>
        /// Maps each INotifyPropertyChanged object currently hooked to the part of Path that
        /// remains after it. The root maps to the whole Path, and the last object maps to the final
        /// name.
        /// </summary>
        protected Dictionary<INotifyPropertyChanged, string> HandlingContext = new Dictionary<INotifyPropertyChanged, string>();
        private object _currentDataContext;
        private jBindingTriggerMode _mode;

        private proFormBase _proFormBase;
        /// <summary>
        /// Set once the ancestor search has run, so a missing form is not searched for again on
        /// every access. Kill resets both this flag and the cached form.
        /// </summary>
        private bool _isFormSearched;
        protected FrameworkElement uiElement;

        /// <summary>
        /// Binding constructor
        /// </summary>
        /// <param name="elementPropertyPath">
        /// String that defines property to bind to on targeted UiElement
        /// </param>
        /// <param name="dataContextPropertyPath">
        /// String that defines property to bind to in DataContext object
        /// </param>
        protected jBindingBase(string elementPropertyPath, string dataContextPropertyPath)
        {
            ElementPropertyPath = elementPropertyPath;
            Path = dataContextPropertyPath;
        }
        static jBindingBase()
        {
            RegisterDefaultPropertyPathesForBuiltInElements();
            RegisterControlInitializing();
        }
        /// <summary>
        /// Gets or sets binding group
        /// </summary>
        public string BindingGroup { get; set; }

        /// <summary>
        /// Gets or sets path to UIElement dependency property that must be binded
        /// </summary>
        public string ElementPropertyPath { get; set; }

        /// <summary>
        /// Gets or sets path to data property that must be binded
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Form that contains the bound UIElement
        /// </summary>
        protected internal proFormBase ProFormBase
        {
            get
            {
                // The visual ancestors are searched only on first access. If uiElement is still
                // null at that point, the search is spent and null is kept until Kill resets the
                // flag.
                if (_proFormBase == null && !_isFormSearched)
                {
                    _isFormSearched = true;
                    if (uiElement != null)
                        _proFormBase = uiElement.FindAncestor<proFormBase>();
                }
                return _proFormBase;
            }
        }

        /// <summary>
        /// Gets or sets target element
        /// </summary>
        public virtual FrameworkElement UIElement
        {
            get { return uiElement; }
            internal set
            {
                // An empty ElementPropertyPath is filled from the new element's type before the
                // field changes. GetDefaultElementPropertyPath therefore still sees the previous
                // element through UIElement, which on a first assignment is null.
                if (value != null)
                    if (string.IsNullOrEmpty(ElementPropertyPath))
                    {
                        ElementPropertyPath = GetDefaultElementPropertyPath(value);
                    }
                // Handlers on the old element are removed under the current Mode before the field
                // is replaced, because RemoveEventHandlers works on uiElement.
                if (uiElement != null)
                {
                    RemoveEventHandlers();
                }
                uiElement = value;

                // Hooks the new element for the current Mode. When the value is null it does
                // nothing.
                SetEventHandlers();
                if (value != null)
                {
                    // An element bound through Visibility or IsEnabled starts collapsed or
                    // disabled. Only a later FromData that sets that property shows or enables it.
                    if (ElementPropertyPath == "Visibility")
                        value.Visibility = Visibility.Collapsed;
                    if (ElementPropertyPath == "IsEnabled" && value is Control)
                        ((Control)value).IsEnabled = false;
                }
            }
        }

        public jBindingTriggerMode Mode
        {
            get { return _mode; }
            set
            {
                // Unhooking has to use the old mode, so it runs before _mode changes. Otherwise
                // events hooked under the old mode would stay attached.
                RemoveEventHandlers();
                _mode = value;
                SetEventHandlers();
            }
        }

        internal object CurrentDataContext
        {
            get
            {
                return _currentDataContext;
            }
            set
            {
                // The replaced context is passed on to CurrentDataContextChanged, which runs only
                // after the PropertyChanged hooks have moved to the new value's chain.
                var oldDataContext = _currentDataContext;
                // remove eventhandlers for old data context if it has been binded
                RemoveHandlerForPropertyChangedEvent();
                _currentDataContext = value;
                SetHandlerForPropertyChangedEvent();
                CurrentDataContextChanged(oldDataContext);
            }
        }

        private void RemoveEventHandlers()
        {
            if (uiElement != null)
            {
                // Must mirror SetEventHandlers case by case, so each mode removes exactly what it
                // added. OnUpdateCall adds nothing, so values then reach the data only through
                // UpdateSource or ProcessValueToData.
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

        public virtual void Bind()
        {
            if (uiElement != null)
            {
                // A null DataContext keeps whatever context was set before, and FromData still
                // runs.
                if (uiElement.DataContext != null)
                {
                    CurrentDataContext = uiElement.DataContext;
                }
                FromData();
            }
        }

        /// <summary>
        /// The steps run in order: unhook the data context, drop the registry entry, clear the
        /// cached form, then set UIElement to null, which unhooks the element events. The final
        /// FromData runs with no element.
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

        /// <summary>
        /// Hook for derived classes. It runs after the new context's chain is hooked and receives
        /// the replaced context, which may be null.
        /// </summary>
        protected virtual void CurrentDataContextChanged(object oldDataContext)
        {
        }

        internal virtual void Unbind()
        {
            // With no element, nothing is detached and the data hooks stay as they are.
            if (uiElement != null)
            {
                CurrentDataContext = null;
            }
        }

        void onUiElement_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender becomes the bound element. Bind is skipped when the element reports
            // design mode.
            var element = (FrameworkElement)sender;
            BoundControls.Add(this, element);
            UIElement = element;
            if (!UIElement.IsInDesignMode())
            {
                Bind();
            }
        }

        void onUIElement_Unloaded(object sender, RoutedEventArgs e)
        {
            // Kill is skipped in design mode, so there the BoundControls entry and all hooks
            // remain.
            if (UIElement != null)
                if (!UIElement.IsInDesignMode())
                {
                    Kill();
                }
        }

        private void SetEventHandlers()
        {
            if (uiElement != null)
            {
                // Default uses the type registry. OnKeyUpAndLostFocus pushes on every key release
                // and on losing focus, OnFocusChanged only on LostFocus, and OnUpdateCall hooks
                // nothing.
                switch (Mode)
                {
                    case jBindingTriggerMode.Default:
                        ProcessInitializationForRegisteredControl(uiElement);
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
        /// Entry point for a binding: nothing is hooked until the element raises Loaded, and
        /// Unloaded undoes it. An element that loads and unloads repeatedly is therefore bound and
        /// killed each time.
        /// </summary>
        internal void Follow(FrameworkElement element)
        {
            element.Loaded += onUiElement_Loaded;
            element.Unloaded += onUIElement_Unloaded;
        }

        /// <summary>
        /// isInitializaing true adds the handlers and false removes them. setupForKeyUp false
        /// leaves KeyUp untouched; both OnFocusChanged calls pass it, so adding and removing stay
        /// paired.
        /// </summary>
        private void SetupToKeyUpAndLostFocus(bool isInitializaing, bool setupForKeyUp=true)
        {
            if (setupForKeyUp)
            {
                if (isInitializaing) uiElement.KeyUp += Element_KeyUp;
                else uiElement.KeyUp -= Element_KeyUp;
            }
            if (isInitializaing) uiElement.LostFocus += Element_FocusChanged;
            else uiElement.LostFocus -= Element_FocusChanged;
        }

        /// <summary>
        /// Reads the data value into the element. It is empty here, so a derived class decides what
        /// reading means.
        /// </summary>
        protected virtual void FromData()
        {
        }

        /// <summary>
        /// Writes the element's value to the data. It is called from every element event handler
        /// below and from UpdateSource.
        /// </summary>
        protected virtual void ToData()
        {
        }

        /// <summary>
        /// Stores the value first, so ToData can use a value already taken from the event, as the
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

        private void Element_KeyUp(object sender, KeyEventArgs e)
        {
            ToData();
        }

        private void ProcessInitializationForRegisteredControl(FrameworkElement frameworkElement, bool isInitializaing = true)
        {
            // Walks from the runtime type through BaseType. For a CheckBox the chain passes
            // ToggleButton to ButtonBase, whose Click hook is used. Because UIElement is
            // registered, an element without a closer registration gets the KeyUp and LostFocus
            // hooks.
            Type type = frameworkElement.GetType();
            do
            {
                if (RegisteredControlsForBindingInitialization.ContainsKey(type))
                {
                    var regAction = RegisteredControlsForBindingInitialization[type];
                    regAction(frameworkElement, isInitializaing, this);
                    return;
                }
                type = type.BaseType;
            } while (type != null);
            throw new InvalidOperationException("There is no default initialization action for control " + frameworkElement.GetType());
        }

        /// <summary>
        /// Register new control for some initialization action
        /// </summary>
        /// <typeparam name="TElType"></typeparam>
        /// <param name="initializationAction">Actions. It takes 3 parameters: 
        ///     - form of type for which this action is proper.
        ///     - true/false: initialization/clean
        ///     - binging (to access to handlers)</param>
        /// <param name="reReregisterIfExists"></param>
        public static void RegisterControlForBindingInitialization<TElType>(Action<UIElement, bool, jBindingBase> initializationAction,
                                                                                     bool reReregisterIfExists = true)
                                                                                     where TElType : UIElement
        {
            // With reReregisterIfExists false, an existing entry throws InvalidOperationException.
            // Otherwise the entry is replaced, so a later call can override a built-in hookup.
            Type type = typeof(TElType);
            if (RegisteredControlsForBindingInitialization.ContainsKey(type))
            {
                if (!reReregisterIfExists) throw new InvalidOperationException("Element is already registered for initialization");
                RegisteredControlsForBindingInitialization.Remove(type);
            }
            RegisteredControlsForBindingInitialization.Add(type, initializationAction);
        }

        /// <summary>
        /// Register control to binding data for it. 
        /// Or rewrite existing one
        /// </summary>
        /// <typeparam name="TElType"></typeparam>
        /// <param name="propertyPath"></param>
        /// <param name="reReregisterIfExists"></param>
        public static void RegisterDefaultElementPropertyPath<TElType>(string propertyPath, bool reReregisterIfExists = true)
            where TElType : UIElement
        {
            // Follows the same replace-or-throw rule as the initialization registry, so a later
            // call can change the built-in defaults.
            Type type = typeof(TElType);
            if (RegisteredDefaultPropertyPathes.ContainsKey(type))
            {
                if (!reReregisterIfExists) throw new InvalidOperationException("Element is already registered for default property path");
                RegisteredDefaultPropertyPathes.Remove(type);
            }
            RegisteredDefaultPropertyPathes.Add(type, propertyPath);
        }

        private static void RegisterControlInitializing()
        {
            // The UIElement entry is the fallback hookup. The TextBox, Selector and ButtonBase
            // entries replace it for their types and subclasses, each subscribing one change
            // event.
            RegisterControlForBindingInitialization<UIElement>((control, isInitializing, binding) => binding.SetupToKeyUpAndLostFocus(isInitializing));
            RegisterControlForBindingInitialization<Selector>((control, isInitializing, binding) =>
            {
                var selector = (Selector)control;
                if (isInitializing)
                {
                    selector.SelectionChanged += binding.ElementAsSelector_SelectionChanged;
                }
                else
                {
                    selector.SelectionChanged -= binding.ElementAsSelector_SelectionChanged;
                }
            }, false);
            RegisterControlForBindingInitialization<ButtonBase>((control, isInitializing, binding) =>
            {
                var buttonBase = (ButtonBase)control;
                if (isInitializing)
                {
                    buttonBase.Click += binding.Element_MouseClick;
                }
                else
                {
                    buttonBase.Click -= binding.Element_MouseClick;
                }
            });
            RegisterControlForBindingInitialization<TextBox>((element, isInitializing, binding) =>
                                                                 {
                                                                     var tb = (TextBox)element;
                                                                     if (isInitializing)
                                                                     {
                                                                         tb.TextChanged += binding.TextBoxOnTextChanged;
                                                                     }
                                                                     else
                                                                     {
                                                                         tb.TextChanged -= binding.TextBoxOnTextChanged;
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

        private void ElementAsSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selector = (Selector)sender;
                // Reads the member named by SelectedValuePath from the first newly selected item,
                // rather than from selector.SelectedValue, and hands it to ToData through
                // ProcessValueToData.
                var justChangedValue = e.AddedItems[0].GetProperty(selector.SelectedValuePath);

                ProcessValueToData(justChangedValue);
            }
            catch (IndexOutOfRangeException) { }
        }

        private static void RegisterDefaultPropertyPathesForBuiltInElements()
        {
            // The CheckBox and RadioButton entries are more derived than ButtonBase, so they
            // resolve to IsChecked before the Content entry is reached. ComboBox and ListBox reach
            // SelectedValue through Selector.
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
                // Returns the entry of the nearest registered type in the base chain, or null once
                // the walk has passed object.
                if (RegisteredDefaultPropertyPathes.ContainsKey(type))
                {
                    return RegisteredDefaultPropertyPathes[type];
                }
                type = type.BaseType;
            } while (type != null);
            return null;
        }

        protected virtual string GetDefaultElementPropertyPath(FrameworkElement element )
        {
            // Tries four sources in order: the registry, the element's own GetDefaultElementPath,
            // an inherited ContentPropertyAttribute name, and a property among the type's default
            // members. The first non-empty name wins.
            Type type = element.GetType();
            string defaultProperty = SearchForUIElementDefaultPropertyPath(type);
            if (defaultProperty != null) return defaultProperty;
            defaultProperty = element.GetDefaultElementPath();
            if (defaultProperty != null)
            {
                return defaultProperty;
            }
            // ContentPropertyAttribute allows only one instance per type, so SingleOrDefault
            // yields at most one, taken from a base class if needed.
            if (type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).SingleOrDefault() is ContentPropertyAttribute)
            {
                string name = ((ContentPropertyAttribute)type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).SingleOrDefault()).Name;
                if (!string.IsNullOrEmpty(name)) return name;
            }

            // GetDefaultMembers reads DefaultMemberAttribute, which often names an indexer such as
            // Item. Only property members are accepted.
            MemberInfo[] defaultMembers = type.GetDefaultMembers();

            foreach (MemberInfo member in defaultMembers)
            {
                if (member.MemberType == MemberTypes.Property)
                {
                    string name = member.Name;
                    if (!string.IsNullOrEmpty(name)) return name;
                }
            }
            // When nothing matched, a live element makes this throw. With no current UIElement, or
            // in design mode, null is returned and ElementPropertyPath stays empty.
            if (UIElement != null)
                if (!UIElement.IsInDesignMode()) 
                {
                        throw new KeyNotFoundException("You must register default property for " + type.FullName);
                }

            return null;

        }

        private void SetHandlerForPropertyChangedEvent()
        {
            if (_currentDataContext != null)
            {
                BindPropertyChanged(_currentDataContext, Path);
            }
        }

        /// <summary>
        /// Hooks the object at each step of the dotted path, stored with the path that remains from
        /// it. For Path "Order.Customer.Name" on context C, C is stored with the whole path,
        /// C.Order with "Customer.Name", and that value's Customer with "Name". A null step ends
        /// the walk, and a step that does not notify is passed through without being hooked.
        /// </summary>
        private void BindPropertyChanged(object currentDataContext, string path)
        {
            if (path == null) path = string.Empty;
            SimpleBindPropertyChanged(currentDataContext, path);
            int pointIndex = path.IndexOf(".", StringComparison.OrdinalIgnoreCase);
            if (pointIndex == -1 || currentDataContext == null) return;
            string fromStart = path.Substring(0, pointIndex);
            var nextDataContext = currentDataContext.GetProperty(fromStart);
            var fromNext = path.Substring(pointIndex + 1);
            BindPropertyChanged(nextDataContext, fromNext);
        }

        private void dataContext_PropertyChanging(object sender, PropertyChangedEventArgs e)
        {
            string path;
            var inpc = sender as INotifyPropertyChanged;
            // Only hooked objects have a stored path. For a stored path "Customer.Name", a change
            // of Customer rehooks the whole chain from the root and refreshes the element, while a
            // change of any other property is ignored.
            if (inpc != null)
                if (HandlingContext.TryGetValue(inpc, out path))
                {
                    // An empty stored path means the object is itself the bound value, so any
                    // property change refreshes it. A change of the first step replaces the value
                    // or an object on the way to it; in the latter case the chain is hooked again.
                    if (path.Split('.')[0] == e.PropertyName || string.IsNullOrEmpty(path))
                    {
                        if (path.Contains("."))
                        {
                            // Rehooking runs before the refresh, so later changes on the newly
                            // assigned object are already heard.
                            RemoveHandlerForPropertyChangedEvent();
                            SetHandlerForPropertyChangedEvent();
                        }
                        InvokeDataContextPropertyChanged(sender, e);
                        dataContext_PropertyChanged(sender, e);
                    }

                }
        }

        /// <summary>
        /// Overridable refresh step. The base refreshes the element through UpdateTarget and
        /// FromData after DataContextPropertyChanged has been raised.
        /// </summary>
        protected virtual void dataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTarget();
        }

        /// <summary>
        /// Process data from DataContext
        /// </summary>
        public void UpdateTarget()
        {
            FromData();
        }

        /// <summary>
        /// Process data to DataContext
        /// </summary>
        public void UpdateSource()
        {
            ToData();
        }

        /// <summary>
        /// Raises when any context datachanged
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> DataContextPropertyChanged;
        protected void InvokeDataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so the invoked list is the
            // one that was checked.
            var h = DataContextPropertyChanged;
            if (h != null) h(sender, e);
        }

        /// <summary>
        /// Uses Dictionary.Add, so an object can be hooked only once per binding. A duplicate
        /// throws ArgumentException. The stored path is what dataContext_PropertyChanging later
        /// compares against.
        /// </summary>
        private void SimpleBindPropertyChanged(object currentDataContext, string path)
        {
            var inpc = currentDataContext as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += dataContext_PropertyChanging;
                HandlingContext.Add(inpc, path);
            }
        }

        /// <summary>
        /// Mirrors BindPropertyChanged; the chain is walked again on the current values, so an
        /// intermediate object replaced since binding is not reached here;
        /// RemoveHandlerForPropertyChangedEvent unhooks what is left in HandlingContext.
        /// </summary>
        private void UnbindPropertyChanged(object currentDataContext, string path)
        {
            if (path == null) path = string.Empty;
            SimpleUnbindPropertyChanged(currentDataContext);
            int pointIndex = path.IndexOf(".", StringComparison.OrdinalIgnoreCase);
            if (pointIndex == -1 || currentDataContext == null) return;
            string fromStart = path.Substring(0, pointIndex);
            var nextDataContext = currentDataContext.GetProperty(fromStart);
            var fromNext = path.Substring(pointIndex + 1);
            UnbindPropertyChanged(nextDataContext, fromNext);
        }

        private void SimpleUnbindPropertyChanged(object currentDataContext)
        {
            var inpc = currentDataContext as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= dataContext_PropertyChanging;
                HandlingContext.Remove(inpc);
            }
        }

        private void RemoveHandlerForPropertyChangedEvent()
        {
            if (_currentDataContext != null)
            {
                UnbindPropertyChanged(_currentDataContext, Path);
            }
            // The walk above reaches only objects on the current chain, and this sweep unhooks any
            // that remain. It iterates a snapshot because SimpleUnbindPropertyChanged removes keys
            // while the loop runs.
            foreach (var inpc in HandlingContext.Keys.ToArray()) SimpleUnbindPropertyChanged(inpc);
        }

    }
}
