using System;

namespace CALRERO.Attributes
{
	/// <summary>
	/// Default combines the flags 1, 2 and 4, giving 7.
	/// </summary>
	[Flags]
	internal enum ImplicitUseKindFlags
	{
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access = 1,
		Assign = 2,
		InstantiatedWithFixedConstructorSignature = 4,
		InstantiatedNoFixedConstructorSignature = 8,
	}

	[Flags]
	internal enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Itself is 1, so WithMembers, Itself OR Members, is 3.
		/// </summary>
		Default = Itself,
		Itself = 1,
		Members = 2,
		WithMembers = Itself | Members,
	}

	/// <summary>
	/// Used as the SharedCode attribute argument to tag types shared with the game server.
	/// </summary>
	public enum SharedCodeElement
	{
		GameServer = 0,
	}

	/// <summary>
	/// Marks what is used without a caller in the code (by reflection, messages or UI events).
	/// </summary>
	public sealed class UsedImplicitlyAttribute : Attribute
	{
	}

	/// <summary>
	/// Tags a type whose code is shared with the given element.
	/// </summary>
	public sealed class SharedCodeAttribute : Attribute
	{
		public SharedCodeAttribute(SharedCodeElement element)
		{
			Element = element;
		}

		public SharedCodeElement Element { get; private set; }
	}
}
