using System.Collections.Generic;
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_ReInt3")]
	public class Msg_ReInt3 : IExtensible
	{
		[ProtoMember(1, Name = "msg")]
		public readonly List<Msg_Int3> msg = new List<Msg_Int3>();

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
