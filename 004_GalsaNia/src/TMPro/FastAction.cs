/*
 * Four delegate lists for zero to three arguments. Each keeps callbacks in a linked list for call
 * order plus a dictionary from delegate to its node, so Add ignores a delegate already present and
 * Remove needs no search. Call runs callbacks in insertion order, and a callback may remove itself
 * or append new callbacks while the list is being called.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
	public class FastAction
	{
		/// <summary>
		/// Order of calls; the dictionary below maps each delegate to its node here, so the two
		/// always hold the same entries.
		/// </summary>
		LinkedList<Action> delegates = new LinkedList<Action>();
		Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();
		public void Add(Action rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			// AddLast returns the new node, which is stored so that Remove can unlink it directly.
			lookup[rhs] = delegates.AddLast(rhs);
		}
		public void Remove(Action rhs)
		{
			LinkedListNode<Action> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}
		public void Call()
		{
			for (LinkedListNode<Action> current = delegates.First; current != null; )
			{
				LinkedListNode<Action> next = current.Next;
				current.Value();
				// A callback that removed itself has a node whose List is null, so the next node
				// saved before the call is used; otherwise Next is read again, which also reaches
				// anything appended during the call.
				current = current.List != null ? current.Next : next;
			}
		}
	}
    /// <summary>
    /// Same scheme as FastAction, passing one argument to every callback.
    /// </summary>
    public class FastAction<A>
	{
		LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
		Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();
		public void Add(Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}
		public void Remove(Action<A> rhs)
		{
			LinkedListNode<Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}
		public void Call(A a)
		{
			for (LinkedListNode<Action<A>> current = delegates.First; current != null; )
			{
				LinkedListNode<Action<A>> next = current.Next;
				current.Value(a);
				current = current.List != null ? current.Next : next;
			}
		}
	}

	/// <summary>
	/// Same scheme with two arguments per callback.
	/// </summary>
	public class FastAction<A, B>
	{
		LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
		Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();
		public void Add(Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}
		public void Remove(Action<A, B> rhs)
		{
			LinkedListNode<Action<A, B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}
		public void Call(A a, B b)
		{
			for (LinkedListNode<Action<A, B>> current = delegates.First; current != null; )
			{
				LinkedListNode<Action<A, B>> next = current.Next;
				current.Value(a, b);
				current = current.List != null ? current.Next : next;
			}
		}
	}

	/// <summary>
	/// Same scheme with three arguments per callback.
	/// </summary>
	public class FastAction<A, B, C>
	{
		LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
		Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();
		public void Add(Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs))
			{
				return;
			}
			lookup[rhs] = delegates.AddLast(rhs);
		}
		public void Remove(Action<A, B, C> rhs)
		{
			LinkedListNode<Action<A, B, C>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}
		public void Call(A a, B b, C c)
		{
			for (LinkedListNode<Action<A, B, C>> current = delegates.First; current != null; )
			{
				LinkedListNode<Action<A, B, C>> next = current.Next;
				current.Value(a, b, c);
				current = current.List != null ? current.Next : next;
			}
		}
	}
}
