// Stand-in for the host program's composite UI container (Microsoft.Practices.CompositeUI and
// ObjectBuilder, which the host builds its parts with): work items holding services, named
// commands and event topics, and the injection of [ServiceDependency] properties when the host
// builds an object up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    public class WorkItem
    {
        public WorkItem(WorkItem parent = null)
        {
            Parent = parent;
            Services = new ServiceCollection(this);
        }

        public WorkItem Parent { get; }

        public WorkItem RootWorkItem => Parent == null ? this : Parent.RootWorkItem;

        public ServiceCollection Services { get; }

        public CommandCollection Commands { get; } = new CommandCollection();

        public EventTopicCollection EventTopics { get; } = new EventTopicCollection();

        /// <summary>
        /// Builds an object up in this work item: each property marked [ServiceDependency] gets this
        /// work item (for a WorkItem property) or the service of its type, then an IBuilderAware
        /// object is told it is built.
        /// </summary>
        public T BuildUp<T>(T item, string id = null)
        {
            foreach (var property in item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.GetCustomAttribute<ServiceDependencyAttribute>() == null || !property.CanWrite)
                    continue;
                var value = typeof(WorkItem).IsAssignableFrom(property.PropertyType) ? this : Services.Get(property.PropertyType);
                property.SetValue(item, value);
            }
            (item as IBuilderAware)?.OnBuiltUp(id);
            return item;
        }

        /// <summary>Tells an IBuilderAware object it is being torn down.</summary>
        public void TearDown(object item)
        {
            (item as IBuilderAware)?.OnTearingDown();
        }

        internal bool IsSelfOrDescendantOf(WorkItem workItem)
        {
            for (var current = this; current != null; current = current.Parent)
                if (current == workItem)
                    return true;
            return false;
        }
    }

    /// <summary>The services of a work item; a service not found here is looked for in the parents.</summary>
    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        internal ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public void Add<TService>(TService service)
        {
            lock (_services)
                _services[typeof(TService)] = service;
        }

        public TService Get<TService>() => (TService)Get(typeof(TService));

        public object Get(Type serviceType)
        {
            lock (_services)
                if (_services.TryGetValue(serviceType, out var service))
                    return service;
            return _owner.Parent?.Services.Get(serviceType);
        }
    }

    /// <summary>Marks a property the container sets when it builds the object up.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI.Commands
{
    public class Command
    {
        /// <summary>The handlers the command runs.</summary>
        public event EventHandler ExecuteAction;

        public void Execute()
        {
            ExecuteAction?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Commands by name; a name not used before gets a new command.</summary>
    public class CommandCollection
    {
        private readonly Dictionary<string, Command> _commands = new Dictionary<string, Command>();

        public Command this[string name]
        {
            get
            {
                lock (_commands)
                {
                    if (!_commands.TryGetValue(name, out var command))
                        _commands[name] = command = new Command();
                    return command;
                }
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum PublicationScope
    {
        /// <summary>Every subscriber.</summary>
        Global,
        /// <summary>Subscribers of the publishing work item.</summary>
        WorkItem,
        /// <summary>Subscribers of the publishing work item and of the work items below it.</summary>
        Descendants
    }

    public class EventTopic
    {
        private readonly List<(EventHandler handler, WorkItem workItem)> _subscriptions = new List<(EventHandler, WorkItem)>();

        /// <summary>Subscribes a handler; it belongs to the given work item (for the scope of a publication).</summary>
        public void AddSubscription(EventHandler handler, WorkItem workItem = null)
        {
            lock (_subscriptions)
                _subscriptions.Add((handler, workItem));
        }

        /// <summary>Calls the handlers the scope reaches from the publishing work item.</summary>
        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            List<(EventHandler handler, WorkItem workItem)> subscriptions;
            lock (_subscriptions)
                subscriptions = _subscriptions.ToList();
            foreach (var subscription in subscriptions)
            {
                var reached = scope == PublicationScope.Global
                    || (scope == PublicationScope.WorkItem && subscription.workItem == workItem)
                    || (scope == PublicationScope.Descendants && subscription.workItem != null && subscription.workItem.IsSelfOrDescendantOf(workItem));
                if (reached)
                    subscription.handler(sender, e);
            }
        }
    }

    /// <summary>Event topics by name; a name not used before gets a new topic.</summary>
    public class EventTopicCollection
    {
        private readonly Dictionary<string, EventTopic> _topics = new Dictionary<string, EventTopic>();

        public EventTopic this[string name]
        {
            get
            {
                lock (_topics)
                {
                    if (!_topics.TryGetValue(name, out var topic))
                        _topics[name] = topic = new EventTopic();
                    return topic;
                }
            }
        }
    }
}

namespace Microsoft.Practices.ObjectBuilder
{
    /// <summary>An object told when the container has built it up and when it tears it down.</summary>
    public interface IBuilderAware
    {
        void OnBuiltUp(string id);
        void OnTearingDown();
    }
}
