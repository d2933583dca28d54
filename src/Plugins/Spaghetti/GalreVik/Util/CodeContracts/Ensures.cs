/*
 * Postcondition checks on results: each Ensures method forwards to ContractVerifier with a fixed
 * message and a chosen TException type. NotNull and True build an InvalidOperationException and
 * NotNullNotEmpty an ArgumentNullException, while every other check builds an ArgumentException.
 * In every case the thrown type stays ContractViolatedException. The nested Debug class repeats
 * each check but survives only in builds that define DEBUG or UNITY_EDITOR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using UniRx;

namespace Plugins.Spaghetti.GalreVik.Util.CodeContracts
{
	public static class Ensures
	{
		/// <summary>
		/// A sequence argument selects this overload, which also fails on any null element: a
		/// result of { x, null } is rejected, but an empty sequence is accepted.
		/// </summary>
		public static void NotNull([NotNull] IEnumerable<object> param)
		{
			ContractVerifier.NotNull<InvalidOperationException>(
				"Contract ensures return value to not be null", param);
		}

		/// <summary>
		/// This overload handles non-sequence results and sequences of value types such as
		/// List&lt;int&gt;, which are not IEnumerable&lt;object&gt;; only the reference itself is
		/// checked.
		/// </summary>
		public static void NotNull([NotNull] object param)
		{
			ContractVerifier.NotNull<InvalidOperationException>(
				"Contract ensures return value to not be null", param);
		}

		public static void True([NotNull] IEnumerable<bool> param)
		{
			ContractVerifier.True<InvalidOperationException>(
				"Contract requires return value to be true", param);
		}

		public static void True(bool param)
		{
			ContractVerifier.True<InvalidOperationException>(
				"Contract requires return value to be true", param);
		}

		public static void False([NotNull] IEnumerable<bool> param)
		{
			ContractVerifier.False<ArgumentException>(
				"Contract requires return value to be be false", param);
		}

		public static void False(bool param)
		{
			ContractVerifier.False<ArgumentException>(
				"Contract requires return value to be be false", param);
		}

		/// <summary>
		/// Rejects a null sequence or any null or empty string inside it, but accepts a sequence
		/// with no items.
		/// </summary>
		public static void NotNullNotEmpty([NotNull] IEnumerable<string> param)
		{
			ContractVerifier.NotNullNotEmpty<ArgumentNullException>(
				"Contract ensures return value to be not null and not empty", param);
		}

		public static void NotNullNotEmpty([NotNull] string param)
		{
			ContractVerifier.NotNullNotEmpty<ArgumentNullException>(
				"Contract ensures return value to be not null and not empty", param);
		}

		public static void AllNotNull([NotNull] IEnumerable param)
		{
			ContractVerifier.AllNotNull<ArgumentException>(
				"Contract ensures no item to be null", param);
		}


		/// <summary>
		/// Passes for any Nullable holding a value, including a held default such as 0.
		/// </summary>
		public static void HasValue<T>(T? param) where T : struct
		{
			ContractVerifier.HasValue<ArgumentException, T>(
				"Contract ensures Nullable to have a value != null", param);
		}

		public static void HasValueNotNull<T>(ReactiveProperty<T> param)
		{
			ContractVerifier.HasValueNotNull<ArgumentException, T>(
				"Contract ensures ReactiveProperty to have a value != null", param);
		}

		/// <summary>
		/// Two null sequences count as equal; otherwise length, order and elements must all match.
		/// </summary>
		public static void Equal([NotNull] IEnumerable<object> param1, [NotNull] IEnumerable<object> param2)
		{
			ContractVerifier.Equal<ArgumentException>(
				"Contract ensures both sequences to be equal", param1, param2);
		}

		public static void Equal([NotNull] object param1, [NotNull] object param2)
		{
			ContractVerifier.Equal<ArgumentException>(
				"Contract ensures both objects to be equal", param1, param2);
		}


		/// <summary>
		/// Each method here carries two Conditional attributes. A call is kept when either DEBUG or
		/// UNITY_EDITOR is defined where the call is compiled and removed otherwise, argument
		/// evaluation included, so any side effect in an argument disappears from other builds.
		/// </summary>
		public static class Debug
		{
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull([NotNull] IEnumerable<object> param)
			{
				// The Ensures qualifier routes the call to the outer check; an unqualified NotNull
				// here would bind to Debug.NotNull itself and recurse without end.
				Ensures.NotNull(param);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull([NotNull] object param)
			{
				Ensures.NotNull(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True([NotNull] IEnumerable<bool> param)
			{
				Ensures.True(param);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(bool param)
			{
				Ensures.True(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False([NotNull] IEnumerable<bool> param)
			{
				Ensures.False(param);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(bool param)
			{
				Ensures.False(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty([NotNull] IEnumerable<string> param)
			{
				Ensures.NotNullNotEmpty(param);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty([NotNull] string param)
			{
				Ensures.NotNullNotEmpty(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void AllNotNull([NotNull] IEnumerable param)
			{
				Ensures.AllNotNull(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValue<T>(T? param) where T : struct
			{
				Ensures.HasValue(param);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValueNotNull<T>(ReactiveProperty<T> param)
			{
				Ensures.HasValueNotNull(param);
			}


			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal([NotNull] IEnumerable<object> param1, [NotNull] IEnumerable<object> param2)
			{
				Ensures.Equal(param1, param2);
			}

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal([NotNull] object param1, [NotNull] object param2)
			{
				// Null handling matches the outer Equal: two nulls pass and a single null throws.
				Ensures.Equal(param1, param2);
			}
		}
	}
}
