/*
 * One record of the wire protocol for protobuf-net: three required ints that are always written,
 * even at 0, and two repeated lists of Msg_Int2 pairs.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_WinItem")]
	public class Msg_WinItem : IExtensible
	{
		[ProtoMember(1, Name = "money", IsRequired = true)]
		public int money;
		[ProtoMember(2, Name = "exp", IsRequired = true)]
		public int exp;
		[ProtoMember(3, Name = "rmb", IsRequired = true)]
		public int rmb;
		/// <summary>
		/// protobuf-net adds decoded entries to the list made here, so the field can stay readonly;
		/// an empty list writes nothing.
		/// </summary>
		[ProtoMember(4, Name = "items")]
		public readonly List<Msg_Int2> items = new List<Msg_Int2>();
		[ProtoMember(5, Name = "cards")]
		public readonly List<Msg_Int2> cards = new List<Msg_Int2>();

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
