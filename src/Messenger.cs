/*
 * Routes string-keyed events to listeners that take zero to three typed arguments. Every Messenger
 * variant initialises its table from MessengerInternal.eventTable, so all arities share one table,
 * and each key holds a single multicast delegate of one callback type. AddListener and
 * RemoveListener let MessengerInternal check the key before the delegate is combined or removed,
 * and Broadcast invokes whatever is stored after MessengerInternal.OnBroadcasting runs. Mixing
 * argument types on one key fails: a key registered through Messenger<int> and then broadcast
 * through Messenger<float> reaches the signature exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages all events for the game. Any script can broadcast or listen for
/// events.
/// </summary>
public static class Messenger {
  /// <summary>
  /// Aliases the shared table rather than creating one, so listeners added here are visible to
  /// MessengerInternal and to the generic Messenger classes.
  /// </summary>
  private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

  public static void AddListener(string eventType, Callback handler) {
    MessengerInternal.OnListenerAdding(eventType, handler);
    // The indexer read throws KeyNotFoundException if the key is absent, so the entry must exist
    // once OnListenerAdding returns. The cast throws if the stored delegate is of another type; a
    // null entry casts to null, and null + handler yields just handler.
    eventTable[eventType] = (Callback) eventTable[eventType] + handler;
  }

  public static void RemoveListener(string eventType, Callback handler) {
    MessengerInternal.OnListenerRemoving(eventType, handler);
    // Delegate subtraction removes the last occurrence of handler; removing the only listener
    // leaves null under the key, and OnListenerRemoved is then called for that key.
    eventTable[eventType] = (Callback) eventTable[eventType] - handler;
    MessengerInternal.OnListenerRemoved(eventType);
  }

  public static void Broadcast(string eventType) {
    Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
  }

  public static void Broadcast(string eventType, MessengerMode mode) {
    MessengerInternal.OnBroadcasting(eventType, mode);
    Delegate d;
    // This method ignores a key with no entry, so broadcasting an event nobody registered does
    // nothing here.
    if (eventTable.TryGetValue(eventType, out d)) {
      // The as cast yields null both for a delegate of another callback type and for a null entry
      // left after the last listener was removed; either case goes to the exception branch.
      Callback callback = d as Callback;

      if (callback != null) {
        // Listeners run in the order they were added; an exception thrown by one stops the ones
        // after it.
        callback();
      } else {
        throw MessengerInternal.CreateBroadcastSignatureException(eventType);
      }
    }
  }
}

/// <summary>
/// Manages all events for the game. Any script can broadcast or listen for
/// events.
/// </summary>
/// <typeparam name="T">The first callback argument type.</typeparam>
public static class Messenger<T> {
  /// <summary>
  /// Each closed type such as Messenger&lt;int&gt; has its own copy of this static field, all
  /// pointing at the one shared table.
  /// </summary>
  private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

  public static void AddListener(string eventType, Callback<T> handler) {
    MessengerInternal.OnListenerAdding(eventType, handler);
    // Same rules as the non-generic AddListener: the key must already exist, and the stored
    // delegate must be a Callback<T> or null.
    eventTable[eventType] = (Callback<T>) eventTable[eventType] + handler;
  }

  public static void RemoveListener(string eventType, Callback<T> handler) {
    MessengerInternal.OnListenerRemoving(eventType, handler);
    eventTable[eventType] = (Callback<T>) eventTable[eventType] - handler;
    MessengerInternal.OnListenerRemoved(eventType);
  }

  public static void Broadcast(string eventType, T arg1) {
    Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
  }

  public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
    MessengerInternal.OnBroadcasting(eventType, mode);
    Delegate d;
    if (eventTable.TryGetValue(eventType, out d)) {
      Callback<T> callback = d as Callback<T>;

      if (callback != null) {
        callback(arg1);
      } else {
        throw MessengerInternal.CreateBroadcastSignatureException(eventType);
      }
    }
  }
}

/// <summary>
/// Manages all events for the game. Any script can broadcast or listen for
/// events.
/// </summary>
/// <typeparam name="T">The first callback argument type.</typeparam>
/// <typeparam name="U">The second callback argument type.</typeparam>
public static class Messenger<T, U> {
  private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

  public static void AddListener(string eventType, Callback<T, U> handler) {
    MessengerInternal.OnListenerAdding(eventType, handler);
    eventTable[eventType] = (Callback<T, U>) eventTable[eventType] + handler;
  }

  public static void RemoveListener(string eventType, Callback<T, U> handler) {
    MessengerInternal.OnListenerRemoving(eventType, handler);
    eventTable[eventType] = (Callback<T, U>) eventTable[eventType] - handler;
    MessengerInternal.OnListenerRemoved(eventType);
  }

  public static void Broadcast(string eventType, T arg1, U arg2) {
    Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
  }

  public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
    MessengerInternal.OnBroadcasting(eventType, mode);
    Delegate d;
    if (eventTable.TryGetValue(eventType, out d)) {
      Callback<T, U> callback = d as Callback<T, U>;

      if (callback != null) {
        callback(arg1, arg2);
      } else {
        throw MessengerInternal.CreateBroadcastSignatureException(eventType);
      }
    }
  }
}

/// <summary>
/// Manages all events for the game. Any script can broadcast or listen for
/// events.
/// </summary>
/// <typeparam name="T">The first callback argument type.</typeparam>
/// <typeparam name="U">The second callback argument type.</typeparam>
/// <typeparam name="V">The third callback argument type.</typeparam>
public static class Messenger<T, U, V> {
  private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

  public static void AddListener(string eventType, Callback<T, U, V> handler) {
    MessengerInternal.OnListenerAdding(eventType, handler);
    eventTable[eventType] = (Callback<T, U, V>) eventTable[eventType] + handler;
  }

  public static void RemoveListener(string eventType, Callback<T, U, V> handler) {
    MessengerInternal.OnListenerRemoving(eventType, handler);
    eventTable[eventType] = (Callback<T, U, V>) eventTable[eventType] - handler;
    MessengerInternal.OnListenerRemoved(eventType);
  }

  public static void Broadcast(string eventType, T arg1, U arg2, V arg3) {
    Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
  }

  public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
    MessengerInternal.OnBroadcasting(eventType, mode);
    Delegate d;
    if (eventTable.TryGetValue(eventType, out d)) {
      Callback<T, U, V> callback = d as Callback<T, U, V>;

      if (callback != null) {
        callback(arg1, arg2, arg3);
      } else {
        throw MessengerInternal.CreateBroadcastSignatureException(eventType);
      }
    }
  }
}
