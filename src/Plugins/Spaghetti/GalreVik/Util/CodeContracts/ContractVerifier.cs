/*
 * Checks one condition per method: null values, null or empty strings, true or false flags,
 * equality, and whether a Nullable or ReactiveProperty holds a value. When the check fails, the
 * method throws ContractViolatedException; the Requires and Ensures wrappers each call these
 * methods with their own message and TException type. Every method first builds a TException from
 * msg plus a text form of param. It then tests the condition and, on failure, hands msg and that
 * prebuilt exception to ContractViolatedException. Sequence overloads throw on a null sequence or
 * on any bad element, but a sequence with no items passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;

namespace Plugins.Spaghetti.GalreVik.Util.CodeContracts
{
	public static class ContractVerifier
	{
		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void AllNotNull<TException>(string msg, [CanBeNull] IEnumerable param) where TException : Exception, new()
		{
			string exceptionMessage = msg + ":param expected no item to be null";
			// TException is created through Activator with the message as its only constructor
			// argument, so it needs a public constructor that takes a string; the new() constraint
			// does not guarantee one, and Activator throws MissingMethodException when none
			// exists. The instance is built before the check, so it is made on every call, whether
			// the check passes or not.
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}

			// An object[], or a covariant reference array such as string[], is scanned in place.
			// Any other IEnumerable is first copied into a new array through Cast<object>, which
			// boxes value-type items so they can never count as null. Example: new object[] { 1,
			// null } throws, while new int[] { 0 } and an empty list pass.
			if ((param as object[] ?? param.Cast<object>().ToArray()).Any(p => p == null))
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void NotNull<TException>(string msg, [CanBeNull] IEnumerable<object> param) where TException : Exception, new()
		{
			// {param} renders the ToString of the sequence object itself, not its items, and a
			// null param renders as an empty string.
			string exceptionMessage = $"{msg}:{param} expected to be not null";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}

			// Every element is checked too, so { "a", null } fails while an empty sequence passes.
			// A List<string> binds to this overload by covariance, but a List<int> is not an
			// IEnumerable<object> and falls to the object overload below, which checks only the
			// reference.
			if (param.Any(p => p == null))
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void NotNull<TException>(string msg, [CanBeNull] object param) where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be not null";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void NotNullNotEmpty<TException>(string msg, [CanBeNull] IEnumerable<string> param)
			where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be not null and not empty";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}

			if (param.Any(string.IsNullOrEmpty))
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void NotNullNotEmpty<TException>(string msg, [CanBeNull] string param)
			where TException : Exception, new()
		{
			string exceptionMessage = msg + ":" + param + " expected to be not null and not empty";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (string.IsNullOrEmpty(param))
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void True<TException>(string msg, [CanBeNull] IEnumerable<bool> param) where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be true";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}

			// Any stops at the first false, so { true, false, true } throws; an empty sequence
			// passes.
			if (param.Any(b => !b))
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:false=>halt")]
		public static void True<TException>(string msg, bool param) where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be true";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (!param)
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void False<TException>(string msg, [CanBeNull] IEnumerable<bool> param)
			where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be false";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null)
			{
				throw new ContractViolatedException(msg, exception);
			}

			if (param.Any(b => b))
			{
				// This mirrors the bool-sequence True check: the first true element ends the scan
				// and throws, and a sequence with no elements passes.
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:true=>halt")]
		public static void False<TException>(string msg, bool param) where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to be false";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param)
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param1:null=>halt;param2:null=>halt")]
		public static void Equal<TException>(string msg, object param1, [CanBeNull] object param2)
			where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param1} expected to be equal to {param1} and {param2}";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param1 == null && param2 == null)
			{
				// When both sides are null they count as equal and the method returns without
				// throwing; exactly one null falls through to the throw below.
				return;
			}

			if (param1 == null || param2 == null || !param1.Equals(param2))
			{
				// Equality uses param1's own Equals, so a boxed int 1 against a long 1L is unequal
				// and throws, while two separate strings with the same characters pass.
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param1:null=>halt;param2:null=>halt")]
		public static void Equal<TException>(string msg, IEnumerable<object> param1, IEnumerable<object> param2)
			where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param1} expected to be equal to {param2}";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param1 == null && param2 == null)
			{
				return;
			}

			if (param1 == null || param2 == null || !param1.SequenceEqual(param2))
			{
				// SequenceEqual compares length, order and each element with the default equality
				// comparer. { 1, 2 } against { 1, 2 } passes; { 1, 2 } against { 2, 1 } or against
				// { 1 } throws, and so does a null on only one side.
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void HasValue<TException, T>(string msg, T? param) where TException : Exception, new()
			where T : struct
		{
			string exceptionMessage = $"{msg}:{param} expected to have a value";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			// Only a Nullable with no value fails; a held default such as 0 passes.
			if (!param.HasValue)
			{
				throw new ContractViolatedException(msg, exception);
			}
		}

		[AssertionMethod, ContractAnnotation("param:null=>halt")]
		public static void HasValueNotNull<TException, T>(string msg, ReactiveProperty<T> param)
			where TException : Exception, new()
		{
			string exceptionMessage = $"{msg}:{param} expected to have a value other than null";
			var exception = (TException) Activator.CreateInstance(typeof(TException), exceptionMessage);

			if (param == null || !param.HasValue || param.Value == null)
			{
				// The check fails in three cases: a null property, a property whose HasValue is
				// false, or a null Value. For a value-type T the last test can never be true, so
				// only the first two apply.
				throw new ContractViolatedException(msg, exception);
			}
		}
	}
}
