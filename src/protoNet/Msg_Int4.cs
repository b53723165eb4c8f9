using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Int4")]
	public class Msg_Int4 : IExtensible
	{
		[ProtoMember(1, Name = "a", IsRequired = true)]
		public int a;
		[ProtoMember(2, Name = "b")]
		public int b;
		[ProtoMember(3, Name = "c")]
		public int c;
		[ProtoMember(4, Name = "d")]
		public int d;
		[ProtoMember(5, Name = "name")]
		public string name;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
