using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Int_Str2")]
	public class Msg_Int_Str2 : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "name")]
		public string name;
		[ProtoMember(3, Name = "state")]
		public string state;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
