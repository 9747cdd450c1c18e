/*
 * Bridges a view event to a bound ICommand through reflection. Attaching records the view, copies
 * its BindingContext and subscribes; a new EventName while attached swaps the subscription;
 * detaching undoes each step. associatedObject, eventInfo and eventHandler hold one view's
 * subscription, so an instance serves one view at a time.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName, passing the
    /// event's args as the command parameter. The behavior's BindingContext follows the view's,
    /// so Command can be bound to the page's view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Looked up once; every handler delegate that Subscribe builds points at the private
        /// OnEvent.
        /// </summary>
        private static readonly MethodInfo OnEventMethod =
            typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));

        private View associatedObject;
        private EventInfo eventInfo;
        private Delegate eventHandler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            // Behaviors do not inherit the view's BindingContext, so it is copied here and kept
            // current by OnAssociatedBindingContextChanged; otherwise a Command binding would
            // resolve against null.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
            Subscribe(EventName);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Runs while associatedObject is still set, because the handler must be removed from
            // the view it was added to.
            Unsubscribe();
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            BindingContext = null;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            // An EventName set before attaching lands here with no view yet; OnAttachedTo
            // subscribes to it later.
            if (behavior.associatedObject == null)
            {
                return;
            }

            behavior.Unsubscribe();
            behavior.Subscribe((string)newValue);
        }

        private void Subscribe(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // Finds public events, including inherited ones; a name the view lacks throws, either
            // from OnAttachedTo or from an EventName change.
            eventInfo = associatedObject.GetType().GetRuntimeEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException(
                    $"EventToCommandBehavior: {associatedObject.GetType().Name} has no event named '{eventName}'.");
            }

            // Binds OnEvent to this instance under the event's own handler type, e.g.
            // EventHandler<ItemTappedEventArgs>; this works because both of OnEvent's parameters
            // are object.
            eventHandler = OnEventMethod.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(associatedObject, eventHandler);
        }

        private void Unsubscribe()
        {
            if (eventInfo != null && eventHandler != null)
            {
                eventInfo.RemoveEventHandler(associatedObject, eventHandler);
            }

            eventInfo = null;
            eventHandler = null;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            var command = Command;
            // The event args go to both CanExecute and Execute; with no Command bound, the event
            // is ignored.
            if (command != null && command.CanExecute(eventArgs))
            {
                command.Execute(eventArgs);
            }
        }

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject?.BindingContext;
        }
    }
}
