using System.Collections.Generic;
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_ReInt2")]
	public class Msg_ReInt2 : IExtensible
	{
		[ProtoMember(1, Name = "msg")]
		public readonly List<Msg_Int2> msg = new List<Msg_Int2>();

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
