/*
 * Base class and list type for operations that change a value sampled at a vertex. Subclasses
 * override Init, Execute and the settings hooks, and call PerformOperation to combine the incoming
 * value with a sampled one according to OperationType and SourceIsActive. The Settings property
 * routes XML serialization through GetSettings and SetSettings, so each subclass decides what it
 * stores. ValueOperationChain initializes its members against one shared area and runs them in
 * list order.
 */
#region
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Solbetec.Geometry;
#endregion

namespace Solbetec.Math.Operations
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ValueOperation
    {
        [XmlElement]
        public object Settings
        {
            get { return GetSettings(); }
            set { SetSettings(value); }
        }

        public ValueOperationType OperationType { get; set; }

        public bool SourceIsActive { get; set; }

       public ValueOperation()
        {
            OperationType = ValueOperationType.Subtract;
            SourceIsActive = true;
        }

        public virtual bool Init(IEnumerable<Vertex> operationArea)
        {
            return true;
        }

        /// <summary>
        /// The base returns NaN, which a chain then passes on to the next operation.
        /// </summary>
        public virtual double Execute(Vertex sourceVertex, double sourceValue)
        {
            return double.NaN;
        }

        protected double PerformOperation(double sourceValue, double sampleValue)
        {
            // SourceIsActive decides which value is the left operand. With source 10 and sample 4,
            // Subtract gives 6 when it is true and -6 when it is false, and Copy gives the sample
            // or the source.
            double arg1 = SourceIsActive ? sourceValue : sampleValue;
            double arg2 = SourceIsActive ? sampleValue : sourceValue;

            switch (OperationType)
            {
                case ValueOperationType.Copy: return arg2;
                case ValueOperationType.Add: return arg1 + arg2;
                case ValueOperationType.Subtract: return arg1 - arg2;
                case ValueOperationType.Multiply: return arg1 * arg2;
                // This is double division, so dividing by 0 gives infinity or NaN rather than
                // throwing.
                case ValueOperationType.Divide: return arg1 / arg2;
                case ValueOperationType.Minimum: return System.Math.Min(arg1, arg2);
                case ValueOperationType.Maximum: return System.Math.Max(arg1, arg2);
                // A value outside the listed cases passes the source value through unchanged.
                default: return sourceValue;
            }
        }

        protected virtual object GetSettings()
        {
            return null;
        }
        protected virtual void SetSettings(object settings)
        {
        }
    }

    public class ValueOperationChain : List<ValueOperation>
    {
        public bool Init(IEnumerable<Vertex> operationArea)
        {
            foreach (var item in this)
            {
                // Stops at the first operation that fails; the ones after it are not initialized.
                if (!item.Init(operationArea))
                    return false;
            }
            return true;
        }

        public double Execute(Vertex sourceVertex, double sourceValue)
        {
            // Each operation works on the result of the one before it.
            var res = sourceValue;
            foreach (var item in this)
            {
                res = item.Execute(sourceVertex, res);
            }
            return res;
        }
    }
}
