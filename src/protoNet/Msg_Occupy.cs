using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Occupy")]
	public class Msg_Occupy : IExtensible
	{
		[ProtoMember(1, Name = "target", IsRequired = true)]
		public int target;
		[ProtoMember(2, Name = "owner", IsRequired = true)]
		public int owner;
		[ProtoMember(3, Name = "card")]
		public Msg_Card card;
		[ProtoMember(4, Name = "time", IsRequired = true)]
		public int time;
		[ProtoMember(5, Name = "name", IsRequired = true)]
		public string name;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
