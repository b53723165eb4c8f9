/*
 * One record of the wire protocol for protobuf-net, all ints except the two strings at fields 4
 * and 5. Only id is required; fields left at 0 or null are not written, so a reader sees them as
 * defaults.
 */
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_MyInfo")]
	public class Msg_MyInfo : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "money")]
		public int money;
		[ProtoMember(3, Name = "rmb")]
		public int rmb;
		[ProtoMember(4, Name = "nick")]
		public string nick;
		[ProtoMember(5, Name = "sign")]
		public string sign;
		[ProtoMember(6, Name = "lv")]
		public int lv;
		[ProtoMember(7, Name = "exp")]
		public int exp;
		[ProtoMember(8, Name = "itemid")]
		public int itemid;
		[ProtoMember(9, Name = "power")]
		public int power;
		[ProtoMember(10, Name = "townlv")]
		public int townlv;

		/// <summary>
		/// Holds the fields read from a message that this contract has no member for, so writing
		/// the object back keeps them.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
