using System;

namespace Intuit.Spc.Foundations.Portability.Annotations.Serialization
{
	/// <summary>
	/// Marks how the XML binder resolves a member.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class SpcfXmlBinderResolve : Attribute
	{
	}
}
