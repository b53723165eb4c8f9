/*
 * One record of the wire protocol for protobuf-net: five ints including the required id, three
 * strings, and an extension slot that keeps fields this contract does not name.
 */
using ProtoBuf;
namespace protoNet
{
	// A message of the game's protocol; protoSerializer reads and writes it by these field numbers.
	[ProtoContract(Name = "Msg_Mail")]
	public class Msg_Mail : IExtensible
	{
		[ProtoMember(1, Name = "id", IsRequired = true)]
		public int id;
		[ProtoMember(2, Name = "type")]
		public int type;
		[ProtoMember(3, Name = "title")]
		public string title;
		[ProtoMember(4, Name = "time")]
		public int time;
		[ProtoMember(5, Name = "msg")]
		public string msg;
		/// <summary>
		/// The @ only lets the C# field be called from; the contract name and the wire number 6 are
		/// unaffected.
		/// </summary>
		[ProtoMember(6, Name = "from")]
		public string @from;
		[ProtoMember(7, Name = "fromid")]
		public int fromid;
		[ProtoMember(8, Name = "toid")]
		public int toid;

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
