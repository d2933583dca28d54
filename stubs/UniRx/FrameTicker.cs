// Part of the UniRx stand-in (not a UniRx type): runs UniRx's per-frame work (EveryUpdate, NextFrame, Timer,
// ObserveEveryValueChanged, micro coroutines) once a frame on the engine loop, after the Update calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	internal static class FrameTicker
	{
		static readonly object gate = new object();
		static readonly List<Func<bool>> running = new List<Func<bool>>();
		static readonly List<Func<bool>> added = new List<Func<bool>>();
		static bool hooked;

		// Registers work that runs once a frame until it returns false.
		public static void Add(Func<bool> step)
		{
			lock (gate)
			{
				added.Add(step);
				if (!hooked)
				{
					hooked = true;
					EngineLoop.Updating += Tick;
				}
			}
		}

		static void Tick()
		{
			lock (gate)
			{
				running.AddRange(added);
				added.Clear();
			}
			for (int i = 0; i < running.Count; i++)
			{
				bool keep;
				try
				{
					keep = running[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					keep = false;
				}
				if (!keep)
					running[i] = null;
			}
			running.RemoveAll(s => s == null);
		}
	}
}
