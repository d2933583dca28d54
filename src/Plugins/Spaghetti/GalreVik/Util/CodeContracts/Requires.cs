/*
 * Precondition checks for arguments: each Requires method passes the caller's optional msg through
 * ContractFormatter.OnNewLineIfNotEmpty and appends the result to a fixed description. It then
 * forwards to ContractVerifier, which throws ContractViolatedException on failure. NotNull and
 * NotNullNotEmpty build an ArgumentNullException, and every other check builds an
 * ArgumentException. The nested Debug class repeats each check with the same msg parameter, but
 * its calls exist only where DEBUG or UNITY_EDITOR is defined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using UniRx;

namespace Plugins.Spaghetti.GalreVik.Util.CodeContracts
{
	public static class Requires
	{
		/// <summary>
		/// The static type decides the overload. A List&lt;string&gt; argument picks the
		/// IEnumerable&lt;object&gt; overload below and has its elements checked as well, while a
		/// List&lt;int&gt; or any non-sequence lands here, where only the reference is tested.
		/// </summary>
		public static void NotNull(object param, string msg = null)
		{
			ContractVerifier.NotNull<ArgumentNullException>(
				"Contract requires parameter to be not null" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void NotNull([NotNull] IEnumerable<object> param, string msg = null)
		{
			ContractVerifier.NotNull<ArgumentNullException>(
				"Contract requires parameter to be not null" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		/// <summary>
		/// Every element must be true; an empty sequence passes.
		/// </summary>
		public static void True([NotNull] IEnumerable<bool> param, string msg = null)
		{
			ContractVerifier.True<ArgumentException>(
				"Contract requires condition to be true" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void True(bool param, string msg = null)
		{
			ContractVerifier.True<ArgumentException>(
				"Contract requires condition to be true" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void False([NotNull] IEnumerable<bool> param, string msg = null)
		{
			ContractVerifier.False<ArgumentException>(
				"Contract requires condition to be false" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void False(bool param, string msg = null)
		{
			ContractVerifier.False<ArgumentException>(
				"Contract requires condition to be false" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		/// <summary>
		/// Each string must be non-null and non-empty, so { "id", "" } fails, while a sequence
		/// without items still passes.
		/// </summary>
		public static void NotNullNotEmpty([NotNull] IEnumerable<string> param, string msg = null)
		{
			ContractVerifier.NotNullNotEmpty<ArgumentNullException>(
				"Contract requires parameter to be not null and not empty" +
				ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void NotNullNotEmpty([NotNull] string param, string msg = null)
		{
			ContractVerifier.NotNullNotEmpty<ArgumentNullException>(
				"Contract requires parameter to be not null and not empty" +
				ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		/// <summary>
		/// Accepts any non-generic IEnumerable, so unlike NotNull it also takes sequences of value
		/// types, whose boxed items never count as null.
		/// </summary>
		public static void AllNotNull([NotNull] IEnumerable param, string msg = null)
		{
			ContractVerifier.AllNotNull<ArgumentException>(
				"Contract requires all parameter values to be != null" +
				ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		/// <summary>
		/// Only an empty Nullable fails; a held 0 or false counts as a value.
		/// </summary>
		public static void HasValue<T>(T? param, string msg = null) where T : struct
		{
			ContractVerifier.HasValue<ArgumentException, T>(
				"Contract requires Nullable to have a value != null" + ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		public static void HasValueNotNull<T>(ReactiveProperty<T> param, string msg = null)
		{
			ContractVerifier.HasValueNotNull<ArgumentException, T>(
				"Contract requires ReactiveProperty to have a value != null" +
				ContractFormatter.OnNewLineIfNotEmpty(msg), param);
		}

		/// <summary>
		/// Two null sequences are treated as equal and pass. Element order counts, so { 1, 2 }
		/// against { 2, 1 } fails.
		/// </summary>
		public static void Equal([NotNull] IEnumerable<object> param1, [NotNull] IEnumerable<object> param2,
		                  string msg = null)
		{
			ContractVerifier.Equal<ArgumentException>(
				"Contract requires both sequences to be equal" + ContractFormatter.OnNewLineIfNotEmpty(msg), param1,
				param2);
		}

		/// <summary>
		/// Compared by param1.Equals, so an int 1 against a long 1 fails even though the numbers
		/// match.
		/// </summary>
		public static void Equal([NotNull] object param1, [NotNull] object param2, string msg = null)
		{
			ContractVerifier.Equal<ArgumentException>(
				"Contract requires both objects to be equal" + ContractFormatter.OnNewLineIfNotEmpty(msg), param1, param2);
		}

		/// <summary>
		/// The compiler drops calls to these methods, argument evaluation included, unless DEBUG or
		/// UNITY_EDITOR is defined where the caller is compiled, so these checks do not run in
		/// other builds.
		/// </summary>
		public static class Debug
		{
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull([CanBeNull] IEnumerable<object> param, string msg = null)
			{
				// Forwarding through the outer class name matters, because an unqualified call
				// would resolve inside Debug and call this method again. The IEnumerable<object>
				// overload of Requires.NotNull is chosen here, so elements are checked as well.
				Requires.NotNull(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull(object param, string msg = null)
			{
				// param is statically typed object here, so only the reference is checked,
				// whatever sequence arrives.
				Requires.NotNull(param, msg);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty([CanBeNull] IEnumerable<string> param, string msg = null)
			{
				Requires.NotNullNotEmpty(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty([CanBeNull] string param, string msg = null)
			{
				Requires.NotNullNotEmpty(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True([CanBeNull] IEnumerable<bool> param, string msg = null)
			{
				Requires.True(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(bool param, string msg = null)
			{
				Requires.True(param, msg);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False([CanBeNull] IEnumerable<bool> param, string msg = null)
			{
				Requires.False(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(bool param, string msg = null)
			{
				Requires.False(param, msg);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void AllNotNull([NotNull] IEnumerable param, string msg = null)
			{
				Requires.AllNotNull(param, msg);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValue<T>(T? param, string msg = null) where T : struct
			{
				Requires.HasValue(param, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValueNotNull<T>(ReactiveProperty<T> param, string msg = null)
			{
				// The ReactiveProperty is checked for null, for HasValue and for a null Value, in
				// that order, with an ArgumentException built for the failure.
				Requires.HasValueNotNull(param, msg);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal([NotNull] IEnumerable<object> param1, [NotNull] IEnumerable<object> param2,
			                         string msg = null)
			{
				Requires.Equal(param1, param2, msg);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal([NotNull] object param1, [NotNull] object param2, string msg = null)
			{
				Requires.Equal(param1, param2, msg);
			}
		}
	}
}
