/*
 * Generic event data carrying a single value of type T fixed at construction.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    public class ValueFetchedEventArgs<T> : EventArgs {
        public ValueFetchedEventArgs(T value) {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
