/*
 * Three keyed event registries, for handlers with zero, one or two parameters, each map a key to
 * one multicast delegate. Add combines a handler into the key's delegate, Remove subtracts it and
 * drops the key once none remain, and Raise looks the delegate up and invokes it. Each dictionary
 * access holds a Monitor lock on the dictionary, but Raise releases it before invoking. Handlers
 * therefore run outside the lock, against the delegate read under it, and an Add or Remove made
 * during the call does not change that invocation.
 */
using System;
using System.Collections.Generic;

public sealed class EventSet<TEventKey>
{
	private readonly Dictionary<TEventKey, Action> _events = new Dictionary<TEventKey, Action>();

	public void Add(TEventKey eventKey, Action handler)
	{
		System.Threading.Monitor.Enter(_events);
		// For a new key TryGetValue leaves value null, and Delegate.Combine(null, handler) returns
		// handler, so the first Add stores the handler alone.
		_events.TryGetValue(eventKey, out var value);
		_events[eventKey] = (Action)Delegate.Combine(value, handler);
		System.Threading.Monitor.Exit(_events);
	}

	public void Remove(TEventKey eventKey, Action handler)
	{
		System.Threading.Monitor.Enter(_events);
		if (_events.TryGetValue(eventKey, out var value))
		{
			value -= handler;
			// Subtracting the last handler gives null, so the key is removed rather than stored
			// empty; an unknown key or handler leaves the dictionary unchanged.
			if (value != null)
			{
				_events[eventKey] = value;
			}
			else
			{
				_events.Remove(eventKey);
			}
		}
		System.Threading.Monitor.Exit(_events);
	}

	public void Raise(TEventKey eventKey)
	{
		System.Threading.Monitor.Enter(_events);
		_events.TryGetValue(eventKey, out var value);
		System.Threading.Monitor.Exit(_events);
		// Handlers run in the order they were added. A null delegate means no handlers, so raising
		// an unregistered key does nothing.
		value?.DynamicInvoke();
	}
}
/// <summary>
/// Same registry as above, with one argument passed to every handler.
/// </summary>
public sealed class EventSet<TEventKey, TParam>
{
	private readonly Dictionary<TEventKey, Action<TParam>> _events = new Dictionary<TEventKey, Action<TParam>>();

	public void Add(TEventKey eventKey, Action<TParam> handler)
	{
		System.Threading.Monitor.Enter(_events);
		_events.TryGetValue(eventKey, out var value);
		_events[eventKey] = (Action<TParam>)Delegate.Combine(value, handler);
		System.Threading.Monitor.Exit(_events);
	}

	public void Remove(TEventKey eventKey, Action<TParam> handler)
	{
		System.Threading.Monitor.Enter(_events);
		if (_events.TryGetValue(eventKey, out var value))
		{
			value -= handler;
			if (value != null)
			{
				_events[eventKey] = value;
			}
			else
			{
				_events.Remove(eventKey);
			}
		}
		System.Threading.Monitor.Exit(_events);
	}

	public void Raise(TEventKey eventKey, TParam param)
	{
		System.Threading.Monitor.Enter(_events);
		_events.TryGetValue(eventKey, out var value);
		System.Threading.Monitor.Exit(_events);
		value?.DynamicInvoke(param);
	}
}
/// <summary>
/// Same registry again, with two arguments passed to every handler.
/// </summary>
public sealed class EventSet<TEventKey, TParam1, TParam2>
{
	private readonly Dictionary<TEventKey, Action<TParam1, TParam2>> _events = new Dictionary<TEventKey, Action<TParam1, TParam2>>();

	public void Add(TEventKey eventKey, Action<TParam1, TParam2> handler)
	{
		System.Threading.Monitor.Enter(_events);
		_events.TryGetValue(eventKey, out var value);
		_events[eventKey] = (Action<TParam1, TParam2>)Delegate.Combine(value, handler);
		System.Threading.Monitor.Exit(_events);
	}

	public void Remove(TEventKey eventKey, Action<TParam1, TParam2> handler)
	{
		System.Threading.Monitor.Enter(_events);
		if (_events.TryGetValue(eventKey, out var value))
		{
			value -= handler;
			if (value != null)
			{
				_events[eventKey] = value;
			}
			else
			{
				_events.Remove(eventKey);
			}
		}
		System.Threading.Monitor.Exit(_events);
	}

	public void Raise(TEventKey eventKey, TParam1 param1, TParam2 param2)
	{
		System.Threading.Monitor.Enter(_events);
		_events.TryGetValue(eventKey, out var value);
		System.Threading.Monitor.Exit(_events);
		value?.DynamicInvoke(param1, param2);
	}
}
