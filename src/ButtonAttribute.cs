/*
 * Marker attribute that may be placed only on methods; it carries no data.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class ButtonAttribute : Attribute
{

}
