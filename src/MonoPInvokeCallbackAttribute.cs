/*
 * Marker attribute whose constructor takes a delegate type and keeps nothing from it.
 */
using System;

// Attribute to mark a method as a delegate that will be called from native code.
public sealed class MonoPInvokeCallbackAttribute : Attribute {
  public MonoPInvokeCallbackAttribute(Type type) {}
}
