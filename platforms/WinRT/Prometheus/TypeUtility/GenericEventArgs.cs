/*
 * Event argument classes that carry one or two typed values to handlers; each value is a plain
 * settable property, so a handler can also write into it.
 */
using System;

namespace Prometheus.TypeUtility
{
	public class GenericEventArgs<T> : EventArgs
	{
		/// <summary>
		/// With this constructor, Parameter holds default(T) until it is set.
		/// </summary>
		public GenericEventArgs()
		{
		}

		public GenericEventArgs(T parameter)
		{
			Parameter = parameter;
		}

		private T parameter;
		public T Parameter
		{
			get { return parameter; }
			set { parameter = value; }
		}
	}

	public class GenericEventArgs2<T1, T2> : EventArgs
	{
		public GenericEventArgs2()
		{
		}

		public GenericEventArgs2(T1 parameter1, T2 parameter2)
		{
			Parameter2 = parameter2;
			Parameter1 = parameter1;
		}

		private T1 parameter1;
		private T2 parameter2;

		public T1 Parameter1
		{
			get { return parameter1; }
			set { parameter1 = value; }
		}

		public T2 Parameter2
		{
			get { return parameter2; }
			set { parameter2 = value; }
		}
	}
}
