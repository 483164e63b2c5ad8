/*
 * Marks a field or method to be drawn as an inspector button that calls a method by name;
 * shouldDraw hides play-only buttons outside play mode.
 */
namespace AS
{
    using UnityEngine;
    using System;
    using System.Reflection;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class ButtonAttribute : PropertyAttribute
    {
        public string labelName;

        public string methodName;

        public bool playOnly;

        public ButtonAttribute(string methodName = null, string labelName = null, bool playOnly = false)
        {
            this.methodName = methodName;
            // The label falls back to methodName, so ButtonAttribute("Reset") shows "Reset"; with
            // no arguments, both stay null.
            this.labelName = String.IsNullOrEmpty(labelName) ? methodName : labelName;
            this.playOnly = playOnly;
        }

        public bool shouldDraw
        {
            get { return !playOnly || Application.isPlaying; }
        }

        public MethodInfo GetMethod(object o)
        {
            // Looks up a public method with exactly this name on o's runtime type.
            return o.GetType().GetMethod(methodName);
        }
    }
}
