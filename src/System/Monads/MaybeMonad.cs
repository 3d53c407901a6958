using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Monads {
	/// <summary>
	/// Null-tolerant dictionary helpers: a null source is treated as empty.
	/// </summary>
	public static class MaybeIDictionary {
		public static IDictionary<TKey, TValue> Do<TKey, TValue>(this IDictionary<TKey, TValue> source, Action<TKey, TValue> action) {
			if (source != null) {
				// The action sees each pair once, in the dictionary's own order.
				foreach (var pair in source) {
					action(pair.Key, pair.Value);
				}
			}
			return source;
		}

		public static TValue With<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key) {
			TValue value;
			// A null source or a missing key both give default(TValue), so a stored default value
			// and an absent key look the same.
			return (source != null && source.TryGetValue(key, out value)) ? value : default(TValue);
		}

		public static TValue Return<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue defaultValue) {
			TValue value;
			return (source != null && source.TryGetValue(key, out value)) ? value : defaultValue;
		}
	}

	public static class MaybeIEnumerable {
		public static IEnumerable Do(this IEnumerable source, Action<object> action) {
			// Materialized once so the source is enumerated a single time. An object[] source is
			// reused as is, and the caller gets that array back rather than the original sequence;
			// a null source returns null.
			var sourceArray = source as object[] ?? (source != null ? source.Cast<object>().ToArray() : null);
			if (source != null) {
				foreach (var x in sourceArray) {
					action(x);
				}
			}
			return sourceArray;
		}

		public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource> action) {
			// The source runs once here, not lazily; the returned array is what was iterated.
			var sourceArray = source as TSource[] ?? (source != null ? source.ToArray() : null);
			if (source != null) {
				foreach (var x in sourceArray) {
					action(x);
				}
			}
			return sourceArray;
		}

		public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource, int> action) {
			var sourceArray = source as TSource[] ?? (source != null ? source.ToArray() : null);
			if (source != null) {
				// Indexes are zero-based positions in the materialized array.
				foreach (var x in sourceArray.Select((s, i) => new { Source = s, Index = i })) {
					action(x.Source, x.Index);
				}
			}
			return sourceArray;
		}

		public static IEnumerable<TResult> With<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> action) {
			if (source != null) {
				// Select is lazy: action runs only when the caller enumerates the result, once per
				// enumeration. A null source gives null, not an empty sequence.
				return source.Select(action);
			}
			return null;
		}
	}

	public static class MaybeObject {
		/// <summary>
		/// If instance of source class is not null, then return the result of the action.
		/// </summary>
		/// <returns>Returns default(TResult) for a null source and the delegate's result otherwise.</returns>
		public static TResult With<TSource, TResult>(this TSource source, Func<TSource, TResult> action)
			where TSource : class
		{
			return source != null ? action(source) : default(TResult);
		}
	}

	public static class MaybeNullable {
		/// <summary>
		/// If instance of source class is not null, then execute the action.
		/// </summary>
		/// <typeparam name="TSource"> The source type.</typeparam>
		/// <param name="source">The source object to test.</param>
		/// <param name="action">The Action delegate to execute if source object is not null.</param>
		/// <returns>Returns the source object.</returns>
		public static TSource? Do<TSource>(this TSource? source, Action<TSource?> action) 
			where TSource : struct
		{
			if (source.HasValue) {
				// The action receives the nullable itself, not source.Value.
				action(source);
			}
			return source;
		}
 
		/// <summary>
		/// If instance of source class is not null, then return the result of the action.
		/// </summary>
		/// <typeparam name="TSource">The source type.</typeparam>
		/// <typeparam name="TResult">The destination type.</typeparam>
		/// <param name="source">The source object to test.</param>
		/// <param name="action">The Function delegate to execute if source object is not null.</param>
		/// <returns>Returns the destination type for null object and the delegate's result otherwise.</returns>
		public static TResult With<TSource, TResult>(this TSource? source, Func<TSource?, TResult> action)
			where TSource : struct
		{
			// Without a value the result is default(TResult), which for a value type is not null.
			return source.HasValue ? action(source) : default(TResult);
		}

		public static TResult Return<TSource, TResult>(this TSource? source, Func<TSource?, TResult> action, TResult defaultValue)
			where TSource : struct
		{
			return source.HasValue ? action(source) : defaultValue;
		}

		/// <summary>
		/// If instance of source class is not null and the condition is true then return the source object otherwise return null.
		/// </summary>
		/// <typeparam name="TSource">The source type.</typeparam>
		/// <param name="source">The source object to test.</param>
		/// <param name="condition">The condition to test.</param>
		/// <returns>Returns the source object if is not null and the contidion evaluates to true otherwise return null.</returns>
		public static TSource? If<TSource>(this TSource? source, Func<TSource?, bool> condition) where TSource : struct {
			// new TSource?() is the empty nullable, so a failed condition and a null source give
			// the same result.
			return source.HasValue && condition(source) ? source : new TSource?();
		}

		/// <summary>
		/// If instance of source class is not null and the condition is false then return the source object otherwise return null.
		/// </summary>
		/// <typeparam name="TSource">The source type.</typeparam>
		/// <param name="source">The source object to test.</param>
		/// <param name="condition">The condition to test.</param>
		/// <returns>Returns the source object if is not null and the contidion evaluates to false otherwise return null.</returns>
		public static TSource? IfNot<TSource>(this TSource? source, Func<TSource?, bool> condition) where TSource : struct {
			return source.HasValue && !condition(source) ? source : new TSource?();
		}

		/// <summary>
		/// If instance of source class is null then return the result evaluated by the recoverFunc delegate.
		/// </summary>
		/// <typeparam name="TInput">The recovery type.</typeparam>
		/// <param name="source">The source object cocerved into a recovery type.</param>
		/// <param name="recoverFunc">The Function delegate to execute if source object is null.</param>
		public static TInput Recover<TInput>(this TInput? source, Func<TInput> recoverFunc) where TInput : struct {
			// recoverFunc runs only when there is no value.
			return !source.HasValue ? recoverFunc() : source.Value;
		}

		public static bool IsNull<TSource>(this TSource? source) where TSource : struct {
			return !source.HasValue;
		}

		public static bool IsNotNull<TSource>(this TSource? source) where TSource : struct {
			return source.HasValue;
		}
	}
}
