/*
 * Binds a UI element property to a data context property and adds validation on top. ToData reads
 * the element value, converts it, writes it to the data and stores any failure in LastError.
 * ProcessErrors then merges LastError, IDataError checks and the ValidationRules list into one
 * current error, exposed as FirstError, and at each stage an Error outranks a Warning. A change of
 * FirstError raises PropertyChanged and FirstErrorChanged. When ShowError is set, the error is
 * also drawn on the control through an enclosing IErrorBorder, the control's IShowError, or a
 * per-type action from a static registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using Prometheus.Binding.Core;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation.Rules;
using Prometheus.TypeUtility;
using Prometheus.UIUtility;

namespace Prometheus.Binding.Validation
{
    /// <summary>
    ///     Binding class, with support of validation rules and group modes
    /// </summary>
    [ContentProperty("ValidationRules")]
    public class proValidationBinding : proReadOnlyBinding, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance: the default UIElement action paints a found border with
        /// ErrorBorderBrush for errors and WarningBorderBrush for anything else.
        /// </summary>
        private static readonly Brush ErrorBorderBrush;
        private static readonly Brush WarningBorderBrush;

        private static readonly Brush DefaultBorderBrush;

        /// <summary>
        /// Holds each element's border brush from before it was recoloured, so clearing the error
        /// can restore it. An entry is added only when absent and removed on restore, so repeated
        /// errors never overwrite the saved brush with a warning or error colour.
        /// </summary>
        internal static Dictionary<UIElement, Brush> BorderBrushCash = new Dictionary<UIElement, Brush>();

        /// <summary>
        /// Maps a control type to the action that draws or clears its error. Lookup walks base
        /// types, so the UIElement entry added in the static constructor serves as fallback for
        /// every element.
        /// </summary>
        private static readonly Dictionary<Type, Action<UIElement, proValidationException>>
            RegisteredControlsToShowError =
                new Dictionary<Type, Action<UIElement, proValidationException>>(10);

        private static readonly ControlTemplate ValidationTooltipTemplate;
        /// <summary>
        /// LastError holds the failure from the latest ToData, or a value assigned through
        /// FirstError, and is one input to ProcessErrors; _firstError is the result of
        /// ProcessErrors, the one that is published and shown.
        /// </summary>
        protected proValidationException LastError;
        protected proValidationException _firstError;

        /// <summary>
        /// Brushes are created before RegisterShowErrorActions so the registered action can use
        /// them.
        /// </summary>
        static proValidationBinding()
        {
            ErrorBorderBrush = new SolidColorBrush(Colors.Red);
            WarningBorderBrush = new SolidColorBrush(Colors.Orange);
            DefaultBorderBrush = new SolidColorBrush(Colors.Transparent);
            RegisterShowErrorActions();
        }

        public proValidationBinding() : this(string.Empty, string.Empty)
        {
        }

        public proValidationBinding(string elementPropertyPath) : this(elementPropertyPath, string.Empty)
        {
        }

        public proValidationBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
            // By default, validation exceptions from the setter are stored as errors, other setter
            // exceptions are rethrown unless they are format errors, IDataError is consulted, and
            // errors are displayed.
            ValidationRules = new List<IValidationRule>(2);
            NotifyOnSetterValidationException = true;
            NotifyOnSetterException = false;
            NotifyOnIDataErrorException = true;
            ShowError = true;
        }

        public bool NotifyOnSetterValidationException { get; set; }

        public bool NotifyOnSetterException { get; set; }

        public bool NotifyOnIDataErrorException { get; set; }

        public bool NotifyWhenInvisible { get; set; }

        public bool ShowError { get; set; }

        public bool UpdateGroupOnToData { get; set; }

        public List<IValidationRule> ValidationRules { get; set; }

        /// <summary>
        /// Raises ToDataProcessed with the value just written, then refreshes group bindings.
        /// </summary>
        protected void SetSourceValueUpdate(object val)
        {
            InvokeTargetValueChanged(val);
            ProcessGroupUpdate();
        }

        /// <summary>
        /// Sister bindings are those the form returns for this binding's BindingGroup. With
        /// UpdateGroupOnToData, every returned binding gets UpdateTarget. Then read-only bindings
        /// whose UpdateGroupMode is UpdateTargetWhenGroupToData or Both are updated, this time
        /// skipping this binding, so such a sister can be updated twice. Without a form nothing
        /// happens.
        /// </summary>
        protected void ProcessGroupUpdate()
        {
            if (ProFormBase != null)
            {
                jBindingBase[] sisterBindings = ProFormBase.GetjBindingByParentIsThisAndBindingGroup(BindingGroup).ToArray();
                if (UpdateGroupOnToData)
                {
                    foreach (jBindingBase jBindingBase in sisterBindings)
                    {
                        jBindingBase.UpdateTarget();
                    }
                }
                jBindingBase[] readOnlyBindings =
                    sisterBindings.Where(
                        b =>
                        b is proReadOnlyBinding &&
                        (((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.UpdateTargetWhenGroupToData ||
                        ((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.Both)).ToArray();
                foreach (jBindingBase jBindingBase in readOnlyBindings)
                {
                    if (jBindingBase != this) jBindingBase.UpdateTarget();
                }
            }
        }

        /// <summary>
        ///     Fires when value was taken from element, validated, converted and can be updated to data sources
        /// </summary>
        public event EventHandler<GenericEventArgs<object>> ToDataProcessed;

        protected void InvokeTargetValueChanged(object val)
        {
            EventHandler<GenericEventArgs<object>> handler = ToDataProcessed;
            if (handler != null) handler(this, new GenericEventArgs<object>(val));
        }

        protected override void ToData()
        {
            // With no data context nothing is written, and the shown error is left as it was
            // because ProcessErrors is not reached.
            if (CurrentDataContext == null)
            {
                return;
            }
            try
            {
                object value;
                try
                {
                    value = GetConvertedValueForSource();
                }
                catch (SomethingInvalidException sie)
                {
                    // Code 231 is what GetConvertedValueForSource throws when the cast fails. It
                    // becomes an Error validation exception that the outer catch handles like a
                    // setter failure. Any other code clears LastError and returns without running
                    // ProcessErrors.
                    if (sie.CustomData == 231)
                    {
                        throw new proValidationException(proValidationResultType.Error, "Неверное значение");
                    }
                    LastError = null;
                    return;
                }
                // LastError is cleared only after the write succeeds; if the setter throws, the
                // outer catch decides what LastError becomes.
                SetValueToData(value);
                LastError = null;
                try
                {
                    SetSourceValueUpdate(value);
                }
                catch (Exception exception)
                {
                    // Handler failures are wrapped twice. The outer catch recognises a
                    // SomethingInvalidException inner exception and rethrows that wrapper's own
                    // inner exception, so these failures ignore the notify flags.
                    throw new Exception("Exception occured during ToDataProcessed event. See inner exception",
                        new SomethingInvalidException(exception));
                }
            }
            catch (Exception exception)
            {
                // When an inner exception exists, only it is checked, so a proValidationException
                // wrapped one level deep is found. An outer proValidationException that carries
                // some other inner exception is not treated as a validation failure.
                var validationEx = (exception.InnerException != null
                                        ? exception.InnerException as proValidationException
                                        : exception as proValidationException);
                if (validationEx != null)
                {
                    // With this flag off, the exception propagates to the caller and ProcessErrors
                    // is skipped.
                    if (NotifyOnSetterValidationException)
                        LastError = validationEx;
                    else
                        throw;
                }
                else
                {
                    if (exception.InnerException is SomethingInvalidException)
                    {
                        throw exception.InnerException.InnerException;
                    }
                    {
                        // With NotifyOnSetterException, any other failure becomes a
                        // proValidationException built from the inner message when present,
                        // otherwise the outer one. Without it, only an outer FormatException is
                        // turned into an Error with a fixed message; everything else is rethrown.
                        if (NotifyOnSetterException)
                            LastError =
                                new proValidationException((exception.InnerException != null
                                                                ? exception.InnerException.Message
                                                                : exception.Message));
                        else
                        {
                            if (exception is FormatException)
                            {
                                LastError = new proValidationException(proValidationResultType.Error,
                                    "Входная строка имела неверный формат");
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            // Reached after a successful write or after a failure was stored, so the display
            // reflects the new LastError.
            ProcessErrors();
        }

        /// <summary>
        /// Virtual so a subclass can avoid writing; writes the value to the current data context by
        /// Path.
        /// </summary>
        protected virtual void SetValueToData(object convertedValue)
        {
            CurrentDataContext.SetProperty(Path, convertedValue);
        }

        /// <summary>
        /// GetElementProperty always runs first, so a missing element throws even if a pending
        /// value exists. A JustChangedValue other than EventArgs.Empty replaces the read value and
        /// is reset, so it applies to one read only. Only a cast failure to SourceType becomes code
        /// 231; ConvertBack failures propagate unchanged.
        /// </summary>
        private object GetConvertedValueForSource()
        {
            object value = GetElementProperty();
            if (JustChangedValue != EventArgs.Empty)
            {
                value = JustChangedValue;
                JustChangedValue = EventArgs.Empty;
            }
            value = ConvertBack(value);
            try
            {
                value = value.CastOrConvert(SourceType);
            }
            catch (Exception)
            {
                throw new SomethingInvalidException(231);
            }
            return value;
        }

        /// <summary>
        /// Clears LastError after base teardown without recomputing or redrawing the error.
        /// </summary>
        public override void Kill()
        {
            base.Kill();
            SetLastErrorNull();
        }

        private void SetLastErrorNull()
        {
            LastError = null;
        }

        /// <summary>
        /// The setter does not assign _firstError directly. It stores the value as LastError and
        /// reruns ProcessErrors. An assigned Error is shown as is, an assigned Warning can be
        /// outranked by a rule or IDataError Error, and a missing or collapsed element yields null.
        /// </summary>
        public proValidationException FirstError
        {
            get { return _firstError; }
            set
            {
                LastError = value;
                ProcessErrors();
            }
        }

        protected override void CurrentDataContextChanged(object oldDataContext)
        {
            ProcessErrors();
        }

        protected override void dataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.dataContext_PropertyChanged(sender, e);
            ProcessErrors();
        }

        protected bool IsAnyInTreeCollapsed()
        {
            return IsCollapsed(UIElement);
        }

        /// <summary>
        /// True when the element or any visual ancestor is Collapsed; Hidden does not count.
        /// </summary>
        protected bool IsCollapsed(FrameworkElement el)
        {
            IEnumerable<DependencyObject> visualTree = el.GetVisualAncestorsAndSelf();
            return visualTree.OfType<UIElement>().Any(element => element.Visibility == Visibility.Collapsed);
        }

        /// <summary>
        /// Precedence: an Error in LastError wins at once, then an Error from IDataError, then an
        /// Error from the rules. Among warnings, an IDataError warning replaces a LastError
        /// warning, and a rule warning is used only when none came earlier. With no element, or a
        /// collapsed one without NotifyWhenInvisible, the error is cleared.
        /// </summary>
        protected void ProcessErrors()
        {
            if (UIElement != null)
                if ((!IsAnyInTreeCollapsed()) || NotifyWhenInvisible)
                {
                    proValidationException exception = null;

                    #region to data errors

                    try
                    {
                        if (LastError != null)
                        {
                            if (LastError.Type == proValidationResultType.Warning)
                                exception = LastError;
                            else
                                throw LastError;
                        }
                        if (NotifyOnIDataErrorException)
                        {
                            var dataError = CurrentDataContext as IDataError;
                            if (dataError != null)
                            {
                                try
                                {
                                    dataError.CheckError(Path);
                                }
                                catch (proValidationException ex)
                                {
                                    if (ex.Type == proValidationResultType.Error) throw;
                                    exception = ex;
                                }
                            }
                        }
                        try
                        {
                            // Non-validation exceptions from rule processing, such as a
                            // ConvertBack failure, are not caught here and leave ProcessErrors.
                            ProcessValidationRules();
                        }
                        catch (proValidationException ex)
                        {
                            if (ex.Type == proValidationResultType.Error) throw;
                            if (exception == null) exception = ex;
                        }
                        if (exception != null) throw exception;
                    }
                    catch (proValidationException ex)
                    {
                        SetFirstError(ex);
                        return;
                    }

                    #endregion
                }

            SetFirstError(null);
        }

        /// <summary>
        /// Runs rules in two phases, each in list order. ValueFromTarget rules get the raw element
        /// property and are skipped when it cannot be read. AfterConvert rules get the converted
        /// value and are skipped entirely when conversion throws SomethingInvalidException. The
        /// first Error aborts at once; otherwise the first warning from either phase is thrown at
        /// the end. Converting here also consumes any pending JustChangedValue.
        /// </summary>
        protected void ProcessValidationRules()
        {
            proValidationException lastException = null;
            object elementProperty = null;
            bool hasElementProperty = true;
            try
            {
                elementProperty = GetElementProperty();
            }
            catch (SomethingInvalidException)
            {
                hasElementProperty = false;
            }
            if (hasElementProperty)
            {
                foreach (IValidationRule validationRule in ValidationRules.Where(r => r.ValidationOrder == ValidationRuleOrder.ValueFromTarget))
                {
                    try
                    {
                        validationRule.Validate(elementProperty, CurrentDataContext);
                    }
                    catch (proValidationException ex)
                    {
                        if (ex.Type == proValidationResultType.Error) throw;
                        if (lastException == null) lastException = ex;
                    }
                }
            }
            object val;
            try
            {
                val = GetConvertedValueForSource();
            }
            catch (SomethingInvalidException)
            {
                return;
            }
            foreach (IValidationRule validationRule in ValidationRules.Where(r => r.ValidationOrder == ValidationRuleOrder.AfterConvert))
            {
                try
                {
                    validationRule.Validate(val, CurrentDataContext);
                }
                catch (proValidationException ex)
                {
                    if (ex.Type == proValidationResultType.Error) throw;
                    if (lastException == null) lastException = ex;
                }
            }
            if (lastException != null) throw lastException;
        }

        /// <summary>
        /// After data updates the element, an existing LastError of any type is replaced by a
        /// Warning with a fixed message; with no LastError, none is created.
        /// </summary>
        protected override void FromData()
        {
            base.FromData();
            if (LastError != null)
            {
                LastError = new proValidationException(proValidationResultType.Warning, "Внимание! Значение было обновлено");
            }
            ProcessErrors();
        }

        /// <summary>
        /// Comparison is by reference: passing the current instance, or null when already null,
        /// raises no events and draws nothing, while a new instance with the same content does
        /// both.
        /// </summary>
        public void SetFirstError(proValidationException exception)
        {
            if (exception != _firstError)
            {
                _firstError = exception;
                InvokeFirstErrorChanged();
                if (ShowError)
                {
                    ShowUIError();
                }
            }
        }

        /// <summary>
        ///     Use this method, to set custim invalid control handler
        /// </summary>
        /// <typeparam name="TElType"></typeparam>
        /// <param name="showErrorAction"></param>
        /// <param name="reRegisterIfExist"></param>
        /// <exception cref="InvalidOperationException">reRegisterIfExist is false and control is already registered</exception>
        public static void RegisterControlToShowError<TElType>(
            Action<UIElement, proValidationException> showErrorAction, bool reRegisterIfExist = true)
        {
            // Only the exact type is checked. An existing entry is replaced when reRegisterIfExist
            // is true and causes a throw otherwise.
            Type controlType = typeof (TElType);
            if (RegisteredControlsToShowError.ContainsKey(controlType))
            {
                if (!reRegisterIfExist)
                    throw new InvalidOperationException("Control is already registered for show error action");
                RegisteredControlsToShowError.Remove(controlType);
            }
            RegisteredControlsToShowError.Add(controlType, showErrorAction);
        }

        /// <summary>
        /// Returns the action of the nearest registered type in the inheritance chain; for example,
        /// a control type with no entry of its own falls through its base types to the UIElement
        /// entry. The throw is reached only when no type up to object is registered.
        /// </summary>
        private static Action<UIElement, proValidationException> GetActionForControlTypeOrBaseType(
            Type controlType)
        {
            do
            {
                if (RegisteredControlsToShowError.ContainsKey(controlType))
                {
                    return RegisteredControlsToShowError[controlType];
                }
                controlType = controlType.GetTypeInfo().BaseType;
            } while (controlType != null);
            throw new InvalidOperationException("Requested control is not UIElement");
        }

        private static void RegisterShowErrorActions()
        {
            // Registered with reRegisterIfExist false, so any later registration for UIElement
            // with that flag throws. Controls first switch to the Valid or InvalidUnfocused visual
            // state, then a Border is looked up and recoloured.
            RegisterControlToShowError<UIElement>(
                (element, exception) =>
                    {
                        var control = element as Control;
                        if (control != null)
                        {
                            if (exception == null)
                            {
                                VisualStateManager.GoToState(control, "Valid", true);
                            }
                            else
                            {
                                VisualStateManager.GoToState(control, "InvalidUnfocused", true);
                            }
                        }

                        Border border = null;
                        try
                        {
                            // First tries child 3 of the first visual child, then the first visual
                            // child itself. GetChild throws ArgumentOutOfRangeException for an
                            // index beyond the child count, which selects the fallback; a child
                            // that is not a Border gives null and ends the action without
                            // recolouring.
                            border = (VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(element, 0), 3) as Border);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            try
                            {
                                border = (VisualTreeHelper.GetChild(element, 0) as Border);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                        }


                        Brush brush;
                        if (border == null)
                            return;
                        lock (element)
                        {
                            if (exception == null)
                            {
                                // Elements never recoloured have no cached entry and keep their
                                // current brush.
                                if (BorderBrushCash.TryGetValue(element, out brush))
                                {
                                    border.SetValue(Border.BorderBrushProperty, brush);
                                    BorderBrushCash.Remove(element);
                                }
                            }
                            else
                            {
                                if (!BorderBrushCash.ContainsKey(element)) BorderBrushCash.Add(element, border.BorderBrush);
                                border.SetValue(Border.BorderBrushProperty,
                                    exception.Type == proValidationResultType.Error
                                        ? ErrorBorderBrush
                                        : WarningBorderBrush);
                            }
                        }
                    }, false);
        }

        /// <summary>
        /// Only Control elements are handled. An IErrorBorder ancestor takes precedence, then the
        /// control's own IShowError, then the registered per-type action. A null _firstError is
        /// passed on, so each handler also clears.
        /// </summary>
        private void ShowUIError()
        {
            var control = uiElement as Control;
            if (control != null)
            {
                var border = uiElement.FindAncestor<IErrorBorder>(false);
                if (border != null)
                {
                    border.SetError(_firstError);
                }
                else
                {
                    var showError = control as IShowError;
                    if (showError != null)
                    {
                        showError.ShowError(_firstError);
                    }
                    else
                    {
                        Action<UIElement, proValidationException> action = GetActionForControlTypeOrBaseType(control.GetType());
                        action(control, _firstError);
                    }
                }
            }
        }

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Throws SomethingInvalidException when the element is missing or lacks
        /// ElementPropertyPath; callers treat that as having no value rather than as an error.
        /// </summary>
        protected object GetElementProperty()
        {
            if (uiElement == null) throw new SomethingInvalidException();
            if (!uiElement.HasProperty(ElementPropertyPath)) throw new SomethingInvalidException();
            return uiElement.GetProperty(ElementPropertyPath);
        }

        #region INotifyPropertyChanged Members

        public event EventHandler FirstErrorChanged;

        /// <summary>
        /// The EventArgs argument is ignored.
        /// </summary>
        protected void InvokeFirstErrorChanged(EventArgs e)
        {
            InvokeFirstErrorChanged();
        }

        /// <summary>
        /// PropertyChanged names FirstError, then FirstErrorChanged fires; neither carries the
        /// error itself, so handlers read FirstError.
        /// </summary>
        protected void InvokeFirstErrorChanged()
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs("FirstError"));
            var firstErrorChangedHandler = FirstErrorChanged;
            if (firstErrorChangedHandler != null) firstErrorChangedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Registers with the nearest proValidationForm ancestor before binding, then computes
        /// errors so the initial state shows right after binding.
        /// </summary>
        public override void Bind()
        {
            var form = uiElement.FindAncestor<proValidationForm>();
            if (form != null)
            {
                form.BindToElementError(this);
            }
            base.Bind();
            ProcessErrors();
        }

        /// <summary>
        /// Clears LastError and recomputes, which can still leave rule or IDataError errors shown.
        /// The form is told about the change only when ProFormBase is still set after base.Unbind.
        /// </summary>
        internal override void Unbind()
        {
            base.Unbind();
            var form = uiElement.FindAncestor<proValidationForm>();
            if (form != null)
            {
                form.UnBindToElementError(this);
            }
            SetLastErrorNull();
            ProcessErrors();
            if (ProFormBase != null)
            {
                if (form != null) form.InvokeFirstErrorChanged(EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        public void Validate()
        {
            UpdateSource();
        }
    }
}
