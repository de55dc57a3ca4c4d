/*
 * Status codes for ALM elements: -1 is invalid, 0 is not controlled, and powers of two mark the
 * remaining states.
 */
using System;

namespace QuavaNex.VisualStudio.WLMProvider
{
	public class AlmStatus
	{
		public const Int32 AlmStatusInvalid      = -1;
		public const Int32 AlmStatusNotcontrolled = 0;
		public const Int32 AlmStatusControlled  = 1;
		public const Int32 AlmStatusCheckedout  = 2;
		public const Int32 AlmStatusCheckedpriv = 4;
		public const Int32 AlmStatusDeleted     = 64;
	}
}
