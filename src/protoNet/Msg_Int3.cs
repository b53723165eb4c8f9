using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Int3")]
	public class Msg_Int3 : IExtensible
	{
		[ProtoMember(1, Name = "x", IsRequired = true)]
		public int x;
		[ProtoMember(2, Name = "y")]
		public int y;
		[ProtoMember(3, Name = "z")]
		public int z;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
