using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Card")]
	public class Msg_Card : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "itemid", IsRequired = true)]
		public int itemid;
		[ProtoMember(3, Name = "star")]
		public int star;
		[ProtoMember(4, Name = "lv")]
		public int lv;
		[ProtoMember(5, Name = "state")]
		public int state;
		[ProtoMember(6, Name = "exp")]
		public int exp;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
