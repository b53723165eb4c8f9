using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Int_Str")]
	public class Msg_Int_Str : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "name", IsRequired = true)]
		public string name;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
