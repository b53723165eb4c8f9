/*
 * One record of the wire protocol for protobuf-net: ints and strings at fields 1 to 10 and a
 * nested Msg_Card at field 11, with any fields the contract does not name kept through the
 * IExtensible members.
 */
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Friend")]
	public class Msg_Friend : IExtensible
	{
		/// <summary>
		/// IsRequired makes protobuf-net write id even when it is 0, while the optional ints are
		/// left out of the message at 0 and read back as 0.
		/// </summary>
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "name")]
		public string name;
		[ProtoMember(3, Name = "lv")]
		public int lv;
		[ProtoMember(4, Name = "achieve")]
		public int achieve;
		[ProtoMember(5, Name = "nowfriend")]
		public int nowfriend;
		[ProtoMember(6, Name = "uptime")]
		public int uptime;
		[ProtoMember(7, Name = "power")]
		public int power;
		[ProtoMember(8, Name = "sign")]
		public string sign;
		[ProtoMember(9, Name = "occupy")]
		public int occupy;
		[ProtoMember(10, Name = "townlv")]
		public int townlv;
		[ProtoMember(11, Name = "card")]
		public Msg_Card card;

		private IExtension extensionObject;
		/// <summary>
		/// Extensible stores unknown fields in extensionObject, so reading and then writing the
		/// object carries them through.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
