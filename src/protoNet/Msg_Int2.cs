using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Int2")]
	public class Msg_Int2 : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "state", IsRequired = true)]
		public int state;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
