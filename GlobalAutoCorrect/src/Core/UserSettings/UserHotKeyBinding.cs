/*
 * Serialisable hot key bindings: each pairs a hot key name with a modifier and key, and
 * UserHotKeys holds the list of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GlobalAutoCorrect.Windows.InputHandling;

namespace GlobalAutoCorrect.Core.UserSettings
{
	// Instance variables must be declared (DataMember attribute) to be serialized.
	[DataContract(Name = "UserHotKeyBinding")]
	public class UserHotKeyBinding
	{
		public UserHotKeyBinding(HotKeyNames HotKeyName, HotKeyModifiers HotKeyModifier, HotKeyKeys HotKeyKey)
		{
			this.HotKeyName = HotKeyName;
			this.HotKeyModifier = HotKeyModifier;
			this.HotKeyKey = HotKeyKey;
		}

		/// <summary>
		/// Order fixes the element sequence in serialised output.
		/// </summary>
		[DataMember(Name = "HotKeyName", Order = 1)]
		public HotKeyNames HotKeyName;

		[DataMember(Name = "HotKeyModifier", Order = 2)]
		public HotKeyModifiers HotKeyModifier;

		[DataMember(Name = "HotKeyKey", Order = 3)]
		public HotKeyKeys HotKeyKey;
	}

	[DataContract(Name = "UserHotKeys")]
	public class UserHotKeys
	{
		public UserHotKeys()
		{
			// Runs only for instances made in code; deserialisation bypasses constructors.
			this.UserHotKeyList = new List<UserHotKeyBinding>();
		}

		[DataMember(Name = "UserHotKeyList", Order = 1)]
		public List<UserHotKeyBinding> UserHotKeyList;
	}
}
