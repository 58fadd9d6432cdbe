using System;
using System.Collections.Generic;
using System.Reflection;
using GraphicsLayoutHelper;

namespace InfrastuctureForm
{
    /// <summary>
    /// 通知接收者基类. A notifier registers itself when it is constructed. Notifier.Send then calls,
    /// on every registered notifier still alive, each method marked [Subscribe(type)] whose type
    /// equals the note's Type; private methods are included. The registry holds weak references,
    /// so a notifier (and the node that owns it) can still be collected without being
    /// unregistered.
    /// </summary>
    public class Notifier
    {
        private static readonly object _sync = new object();

        private static readonly List<WeakReference> _notifiers = new List<WeakReference>();

        // Subscribed methods per notifier type, read once by reflection.
        private static readonly Dictionary<Type, List<KeyValuePair<Enum, MethodInfo>>> _subscriptions =
            new Dictionary<Type, List<KeyValuePair<Enum, MethodInfo>>>();

        public Notifier()
        {
            lock (_sync)
            {
                _notifiers.Add(new WeakReference(this));
            }
        }

        /// <summary>
        /// Takes this notifier out of the registry, so it receives nothing more.
        /// </summary>
        public void Unregister()
        {
            lock (_sync)
            {
                _notifiers.RemoveAll(r => !r.IsAlive || ReferenceEquals(r.Target, this));
            }
        }

        /// <summary>
        /// Delivers the note to every live notifier's [Subscribe] methods whose type equals
        /// note.Type. A null note, or one without a Type, is ignored.
        /// </summary>
        // Called by the program's message filter on each WM_LBUTTONDOWN/WM_RBUTTONDOWN:
        // Notifier.Send(new Notification { Type = NotifierSendType.MouseDown, Target = Control.FromHandle(m.HWnd) }).
        public static void Send(Notification note)
        {
            if (note == null || note.Type == null)
                return;

            // The live notifiers are copied out first, so a subscriber may create or unregister
            // notifiers while the note is being delivered.
            List<Notifier> targets = new List<Notifier>();
            lock (_sync)
            {
                _notifiers.RemoveAll(r => !r.IsAlive);
                foreach (WeakReference r in _notifiers)
                {
                    Notifier n = r.Target as Notifier;
                    if (n != null)
                        targets.Add(n);
                }
            }

            object[] args = new object[] { note };
            foreach (Notifier notifier in targets)
            {
                foreach (KeyValuePair<Enum, MethodInfo> sub in GetSubscriptions(notifier.GetType()))
                {
                    if (!note.Type.Equals(sub.Key))
                        continue;
                    try
                    {
                        sub.Value.Invoke(notifier, args);
                    }
                    catch (TargetInvocationException)
                    {
                        // One failing subscriber does not stop the others, and a click never
                        // throws out of the message filter.
                    }
                }
            }
        }

        /// <summary>
        /// The [Subscribe] methods of a notifier type and its base types, public or not, that take
        /// a single Notification.
        /// </summary>
        private static List<KeyValuePair<Enum, MethodInfo>> GetSubscriptions(Type type)
        {
            lock (_sync)
            {
                List<KeyValuePair<Enum, MethodInfo>> list;
                if (_subscriptions.TryGetValue(type, out list))
                    return list;

                list = new List<KeyValuePair<Enum, MethodInfo>>();
                // Private methods are not inherited through reflection, so each level of the
                // hierarchy is read with DeclaredOnly.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    foreach (MethodInfo method in methods)
                    {
                        ParameterInfo[] ps = method.GetParameters();
                        if (ps.Length != 1 || !ps[0].ParameterType.IsAssignableFrom(typeof(Notification)))
                            continue;
                        foreach (Subscribe attr in method.GetCustomAttributes(typeof(Subscribe), false))
                        {
                            Enum subscription;
                            try
                            {
                                subscription = attr.GetSubscription();
                            }
                            catch (InvalidCastException)
                            {
                                continue;
                            }
                            list.Add(new KeyValuePair<Enum, MethodInfo>(subscription, method));
                        }
                    }
                }
                _subscriptions[type] = list;
                return list;
            }
        }
    }
}
