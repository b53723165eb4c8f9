/*
 * Hand-written protobuf-net serialization for a fixed set of protoNet message classes, with one
 * Write and one Read method per class and no reflection. The TypeModel base class asks GetKeyImpl
 * for a type's key, which is its index in knownTypes. It then calls Serialize or Deserialize with
 * that key, and both switch to the matching Write or Read overload. Messages that contain other
 * messages (Msg_ReInt2, Msg_ReInt3, Msg_Friend, Msg_Occupy, Msg_WinItem) call the nested overloads
 * inside length-prefixed sub-items. The knownTypes order and the case numbers in both switches
 * must stay in step.
 */
using System; using ProtoBuf; using System.Collections; using System.Collections.Generic; using ProtoBuf.Meta; 
/// <summary>
/// Holds no instance state; all per-call state lives in the ProtoWriter or ProtoReader passed to
/// each static method, and the only shared data is the read-only knownTypes array.
/// </summary>
public sealed class protoSerializer : TypeModel {
    /// <summary>
    /// Encodes a Msg_Int_Str as field 1 (varint id) and field 2 (length-delimited name), in
    /// ascending field order, followed by any extension data the object carries.
    /// </summary>
    private static void Write(protoNet.Msg_Int_Str value, ProtoWriter writer) {
        // The check is for the exact type, so an instance of a class derived from Msg_Int_Str is
        // rejected rather than written with only its base fields.
        if (value.GetType() != typeof(protoNet.Msg_Int_Str)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Int_Str), value.GetType());
        }
        // The id is written even when it is 0, so the field always appears; the header for field 1
        // with varint wire type encodes as the single byte (1<<3)|0 = 0x08.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        string name = value.name;
        // Only a null name is skipped here, so an empty string is still sent as field 2 with
        // length 0; several later messages skip empty strings as well.
        if (name != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            ProtoWriter.WriteString(name, writer);
        }
        // Called last, so any unrecognised fields kept from an earlier read are re-emitted after
        // the known fields.
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Decodes fields into value, which may be null or an existing object to merge into. The method
    /// always returns a non-null Msg_Int_Str, and fields missing from the stream keep whatever
    /// value the passed object already had.
    /// </summary>
    private static protoNet.Msg_Int_Str Read(protoNet.Msg_Int_Str value, ProtoReader reader) {
        int field;
        // ReadFieldHeader returns 0 at the end of the input or of the current sub-item, which ends
        // the loop; inside a nested message this stops at that message's length boundary.
        while ((field = reader.ReadFieldHeader()) > 0) {
            // The object is created only once a field is actually present, and NoteObject is
            // called before any field is set so the reader knows the new instance right away.
            if (value == null) {
                value = new protoNet.Msg_Int_Str();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2: {
                string name = reader.ReadString();
                // The null check keeps a null result from replacing a name the object already
                // holds; an empty string is still assigned.
                if (name != null) {
                    value.name = name;
                }
                break;
            }
            // Unknown field numbers are stored as extension data instead of being dropped, so
            // writing the object back keeps them.
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        // Reached when the stream held no fields at all, for example a zero-length sub-item; a
        // fresh default object is returned instead of null.
        if (value == null) {
            value = new protoNet.Msg_Int_Str();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Both id and state are written on every call, zero or not, so an encoded Msg_Int2 always
    /// holds at least four bytes: two one-byte headers and two varints.
    /// </summary>
    private static void Write(protoNet.Msg_Int2 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Int2)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Int2), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.state, writer);
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Follows the same lazy-create, read-until-zero pattern as the Msg_Int_Str reader, with two
    /// varint fields and no strings.
    /// </summary>
    private static protoNet.Msg_Int2 Read(protoNet.Msg_Int2 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Int2();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2:
                value.state = reader.ReadInt32();
                break;
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Int2();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Field 1 (x) is always written, but y and z are written only when non-zero. For x=0, y=0, z=7
    /// the output is 08 00 18 07: field 1 with value 0, then field 3 with value 7, and no field 2.
    /// </summary>
    private static void Write(protoNet.Msg_Int3 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Int3)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Int3), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.x, writer);
        // Reading the property once into a local avoids calling its getter twice for the zero test
        // and the write.
        int y = value.y;
        if (y != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(y, writer);
        }
        int z = value.z;
        if (z != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(z, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Because zero-valued y and z are never written, a reader given a fresh object leaves them at
    /// 0. If an existing object is passed in, absent fields keep their old values rather than being
    /// reset.
    /// </summary>
    private static protoNet.Msg_Int3 Read(protoNet.Msg_Int3 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Int3();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.x = reader.ReadInt32();
                break;
            case 2:
                value.y = reader.ReadInt32();
                break;
            case 3:
                value.z = reader.ReadInt32();
                break;
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Int3();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes fields 1 to 5 in order: a always, b, c and d only when non-zero, and name only when
    /// it is neither null nor empty.
    /// </summary>
    private static void Write(protoNet.Msg_Int4 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Int4)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Int4), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.a, writer);
        int b = value.b;
        if (b != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(b, writer);
        }
        int c = value.c;
        if (c != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(c, writer);
        }
        int d = value.d;
        if (d != 0) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(d, writer);
        }
        string name = value.name;
        // Unlike Msg_Int_Str, an empty name is skipped here, so "" and null encode the same way
        // and a reader with a fresh object gets the class's default name in both cases.
        if (!string.IsNullOrEmpty(name)) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(name, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Decodes fields a to d as varints and field 5 as a string, and repeated headers for the same
    /// field simply overwrite the earlier value.
    /// </summary>
    private static protoNet.Msg_Int4 Read(protoNet.Msg_Int4 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Int4();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.a = reader.ReadInt32();
                break;
            case 2:
                value.b = reader.ReadInt32();
                break;
            case 3:
                value.c = reader.ReadInt32();
                break;
            case 4:
                value.d = reader.ReadInt32();
                break;
            case 5: {
                string name = reader.ReadString();
                if (name != null) {
                    value.name = name;
                }
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Int4();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Writes the list as a repeated, non-packed field 1. Each element gets its own header and its
    /// own length-prefixed sub-message, so a three-element list produces three field-1 entries. A
    /// null or empty list writes no field 1 at all.
    /// </summary>
    private static void Write(protoNet.Msg_ReInt2 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_ReInt2)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_ReInt2), value.GetType());
        }
        List<protoNet.Msg_Int2> list = value.msg;
        if (list != null) {
            foreach (protoNet.Msg_Int2 item in list) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                // StartSubItem and EndSubItem must be paired around the nested Write; the token
                // lets the writer fill in the element's byte length once its contents are known.
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads repeated field 1 entries as Msg_Int2 sub-messages, passing unknown fields to extension
    /// data as in the other readers.
    /// </summary>
    private static protoNet.Msg_ReInt2 Read(protoNet.Msg_ReInt2 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_ReInt2();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1: {
                // Starts from the object's current msg list when there is one, or a new empty list
                // when msg is null.
                List<protoNet.Msg_Int2> list = value.msg;
                if (list == null) {
                    list = new List<protoNet.Msg_Int2>();
                }
                // Stores the field number so the inner loop can keep reading only while the next
                // header repeats the same field.
                int fieldNumber = reader.FieldNumber;
                // A do-while is used because ReadFieldHeader has already consumed the first
                // element's header; only the later headers are read by TryReadFieldHeader.
                do {
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    // Passing null makes each element a new Msg_Int2 instead of merging into a
                    // shared object, and the sub-item token confines that Read to the element's
                    // own bytes.
                    protoNet.Msg_Int2 item = Read((protoNet.Msg_Int2)null, reader);
                    ProtoReader.EndSubItem(token, reader);
                    list.Add(item);
                } while (reader.TryReadFieldHeader(fieldNumber));
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_ReInt2();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Same layout as the Msg_ReInt2 writer, but each element of the field-1 list is a Msg_Int3 and
    /// so drops its zero-valued y and z.
    /// </summary>
    private static void Write(protoNet.Msg_ReInt3 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_ReInt3)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_ReInt3), value.GetType());
        }
        List<protoNet.Msg_Int3> list = value.msg;
        if (list != null) {
            foreach (protoNet.Msg_Int3 item in list) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Mirrors the Msg_ReInt2 reader: consecutive field-1 entries are read as new Msg_Int3 objects,
    /// each bounded by its own sub-item.
    /// </summary>
    private static protoNet.Msg_ReInt3 Read(protoNet.Msg_ReInt3 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_ReInt3();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1: {
                List<protoNet.Msg_Int3> list = value.msg;
                if (list == null) {
                    list = new List<protoNet.Msg_Int3>();
                }
                int fieldNumber = reader.FieldNumber;
                do {
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    protoNet.Msg_Int3 item = Read((protoNet.Msg_Int3)null, reader);
                    ProtoReader.EndSubItem(token, reader);
                    list.Add(item);
                } while (reader.TryReadFieldHeader(fieldNumber));
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_ReInt3();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Writes id always, then name (field 2) and state (field 3) only when they are non-empty
    /// strings, so an object with only an id and empty strings encodes as just 08 followed by the
    /// id's varint.
    /// </summary>
    private static void Write(protoNet.Msg_Int_Str2 value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Int_Str2)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Int_Str2), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        string name = value.name;
        if (!string.IsNullOrEmpty(name)) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            ProtoWriter.WriteString(name, writer);
        }
        string state = value.state;
        if (!string.IsNullOrEmpty(state)) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(state, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads id, name and state, assigning each string only when the reader returns non-null, so
    /// existing values in a merged object survive a null result.
    /// </summary>
    private static protoNet.Msg_Int_Str2 Read(protoNet.Msg_Int_Str2 value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Int_Str2();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2: {
                string name = reader.ReadString();
                if (name != null) {
                    value.name = name;
                }
                break;
            }
            case 3: {
                string state = reader.ReadString();
                if (state != null) {
                    value.state = state;
                }
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Int_Str2();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes ten fields. Only id (field 1) is unconditional: money, rmb, lv, exp, itemid, power
    /// and townlv are skipped when 0, and nick and sign when null or empty. An object with id=5 and
    /// everything else default encodes as 08 05.
    /// </summary>
    private static void Write(protoNet.Msg_MyInfo value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_MyInfo)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_MyInfo), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        int money = value.money;
        if (money != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            // WriteInt32 on a negative value still sends it as a varint, so a negative money, rmb
            // or any other int field here takes ten bytes on the wire instead of one to five.
            ProtoWriter.WriteInt32(money, writer);
        }
        int rmb = value.rmb;
        if (rmb != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(rmb, writer);
        }
        string nick = value.nick;
        if (!string.IsNullOrEmpty(nick)) {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(nick, writer);
        }
        string sign = value.sign;
        if (!string.IsNullOrEmpty(sign)) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(sign, writer);
        }
        int lv = value.lv;
        if (lv != 0) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteInt32(lv, writer);
        }
        int exp = value.exp;
        if (exp != 0) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteInt32(exp, writer);
        }
        int itemid = value.itemid;
        if (itemid != 0) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
            ProtoWriter.WriteInt32(itemid, writer);
        }
        int power = value.power;
        if (power != 0) {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
            ProtoWriter.WriteInt32(power, writer);
        }
        int townlv = value.townlv;
        if (townlv != 0) {
            // Field numbers above 15 would need a two-byte header, but field 10 as varint still
            // fits one byte: (10<<3)|0 = 0x50.
            ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
            ProtoWriter.WriteInt32(townlv, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Assigns each of the ten known fields by number and keeps unknown ones as extension data; a
    /// field that appears twice ends up with the later value.
    /// </summary>
    private static protoNet.Msg_MyInfo Read(protoNet.Msg_MyInfo value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_MyInfo();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2:
                value.money = reader.ReadInt32();
                break;
            case 3:
                value.rmb = reader.ReadInt32();
                break;
            case 4: {
                string nick = reader.ReadString();
                if (nick != null) {
                    value.nick = nick;
                }
                break;
            }
            case 5: {
                string sign = reader.ReadString();
                if (sign != null) {
                    value.sign = sign;
                }
                break;
            }
            case 6:
                value.lv = reader.ReadInt32();
                break;
            case 7:
                value.exp = reader.ReadInt32();
                break;
            case 8:
                value.itemid = reader.ReadInt32();
                break;
            case 9:
                value.power = reader.ReadInt32();
                break;
            case 10:
                value.townlv = reader.ReadInt32();
                break;
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_MyInfo();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes a Msg_Friend: id always, seven ints only when non-zero, name and sign only when
    /// non-empty, and card as a nested Msg_Card sub-message at field 11 when card is not null.
    /// </summary>
    private static void Write(protoNet.Msg_Friend value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Friend)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Friend), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        string name = value.name;
        if (!string.IsNullOrEmpty(name)) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            ProtoWriter.WriteString(name, writer);
        }
        int lv = value.lv;
        if (lv != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(lv, writer);
        }
        int achieve = value.achieve;
        if (achieve != 0) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(achieve, writer);
        }
        int nowfriend = value.nowfriend;
        if (nowfriend != 0) {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            ProtoWriter.WriteInt32(nowfriend, writer);
        }
        int uptime = value.uptime;
        if (uptime != 0) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteInt32(uptime, writer);
        }
        int power = value.power;
        if (power != 0) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteInt32(power, writer);
        }
        string sign = value.sign;
        if (!string.IsNullOrEmpty(sign)) {
            ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
            ProtoWriter.WriteString(sign, writer);
        }
        int occupy = value.occupy;
        if (occupy != 0) {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
            ProtoWriter.WriteInt32(occupy, writer);
        }
        int townlv = value.townlv;
        if (townlv != 0) {
            ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
            ProtoWriter.WriteInt32(townlv, writer);
        }
        protoNet.Msg_Card card = value.card;
        if (card != null) {
            // The nested message uses the length-delimited wire type, so the header byte is
            // (11<<3)|2 = 0x5A, followed by the card's byte length and then its encoded fields.
            ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(card, writer);
            Write(card, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads the Msg_Friend fields in any order, including a nested Msg_Card at field 11, and keeps
    /// unknown fields as extension data.
    /// </summary>
    private static protoNet.Msg_Friend Read(protoNet.Msg_Friend value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Friend();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2: {
                string name = reader.ReadString();
                if (name != null) {
                    value.name = name;
                }
                break;
            }
            case 3:
                value.lv = reader.ReadInt32();
                break;
            case 4:
                value.achieve = reader.ReadInt32();
                break;
            case 5:
                value.nowfriend = reader.ReadInt32();
                break;
            case 6:
                value.uptime = reader.ReadInt32();
                break;
            case 7:
                value.power = reader.ReadInt32();
                break;
            case 8: {
                string sign = reader.ReadString();
                if (sign != null) {
                    value.sign = sign;
                }
                break;
            }
            case 9:
                value.occupy = reader.ReadInt32();
                break;
            case 10:
                value.townlv = reader.ReadInt32();
                break;
            // Passing value.card lets a second field-11 entry, or an object handed in with a card
            // already set, merge into that card instead of replacing it; the card Read never
            // returns null, so the assignment always happens.
            case 11: {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                protoNet.Msg_Card card = Read(value.card, reader);
                ProtoReader.EndSubItem(token, reader);
                if (card != null) {
                    value.card = card;
                }
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Friend();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes a Msg_Mail with id always written, type, time, fromid and toid only when non-zero,
    /// and title, msg and the from string only when non-empty.
    /// </summary>
    private static void Write(protoNet.Msg_Mail value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Mail)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Mail), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        int type = value.type;
        if (type != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(type, writer);
        }
        string title = value.title;
        if (!string.IsNullOrEmpty(title)) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(title, writer);
        }
        int time = value.time;
        if (time != 0) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(time, writer);
        }
        string msg = value.msg;
        if (!string.IsNullOrEmpty(msg)) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(msg, writer);
        }
        // The from property is read into a local named sender, and it is sent as field 6.
        string sender = value.from;
        if (!string.IsNullOrEmpty(sender)) {
            ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
            ProtoWriter.WriteString(sender, writer);
        }
        int fromid = value.fromid;
        if (fromid != 0) {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteInt32(fromid, writer);
        }
        int toid = value.toid;
        if (toid != 0) {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
            ProtoWriter.WriteInt32(toid, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads the eight Msg_Mail fields; field 6 fills the from property, and strings are assigned
    /// only when the reader returns non-null.
    /// </summary>
    private static protoNet.Msg_Mail Read(protoNet.Msg_Mail value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Mail();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2:
                value.type = reader.ReadInt32();
                break;
            case 3: {
                string title = reader.ReadString();
                if (title != null) {
                    value.title = title;
                }
                break;
            }
            case 4:
                value.time = reader.ReadInt32();
                break;
            case 5: {
                string msg = reader.ReadString();
                if (msg != null) {
                    value.msg = msg;
                }
                break;
            }
            case 6: {
                string sender = reader.ReadString();
                if (sender != null) {
                    value.from = sender;
                }
                break;
            }
            case 7:
                value.fromid = reader.ReadInt32();
                break;
            case 8:
                value.toid = reader.ReadInt32();
                break;
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Mail();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Writes id and itemid on every call, then star, lv, state and exp only when non-zero, so
    /// every Msg_Card carries at least fields 1 and 2 even when both are 0.
    /// </summary>
    private static void Write(protoNet.Msg_Card value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Card)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Card), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.id, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.itemid, writer);
        int star = value.star;
        if (star != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(star, writer);
        }
        int lv = value.lv;
        if (lv != 0) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(lv, writer);
        }
        int state = value.state;
        if (state != 0) {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            ProtoWriter.WriteInt32(state, writer);
        }
        int exp = value.exp;
        if (exp != 0) {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteInt32(exp, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Decodes Msg_Card fields 1 to 6 as varints. It is also reached from the Msg_Friend and
    /// Msg_Occupy readers, where the enclosing sub-item limits which bytes it can read.
    /// </summary>
    private static protoNet.Msg_Card Read(protoNet.Msg_Card value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Card();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.id = reader.ReadInt32();
                break;
            case 2:
                value.itemid = reader.ReadInt32();
                break;
            case 3:
                value.star = reader.ReadInt32();
                break;
            case 4:
                value.lv = reader.ReadInt32();
                break;
            case 5:
                value.state = reader.ReadInt32();
                break;
            case 6:
                value.exp = reader.ReadInt32();
                break;
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Card();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes a Msg_Occupy with target, owner and time always written, card as an optional nested
    /// message at field 3, and name at field 5 whenever it is not null, including when it is empty.
    /// </summary>
    private static void Write(protoNet.Msg_Occupy value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_Occupy)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_Occupy), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.target, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.owner, writer);
        protoNet.Msg_Card card = value.card;
        if (card != null) {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            // The card's length prefix is filled in by EndSubItem, so nothing else may be written
            // between StartSubItem and EndSubItem except the card's own fields.
            SubItemToken token = ProtoWriter.StartSubItem(card, writer);
            Write(card, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        // Time is written after the card so that the fields stay in ascending number order, even
        // though it is an unconditional int.
        ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.time, writer);
        string name = value.name;
        if (name != null) {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(name, writer);
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads Msg_Occupy fields; like the Msg_Friend reader, it merges a nested field-3 card into
    /// any card already on the object.
    /// </summary>
    private static protoNet.Msg_Occupy Read(protoNet.Msg_Occupy value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_Occupy();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.target = reader.ReadInt32();
                break;
            case 2:
                value.owner = reader.ReadInt32();
                break;
            case 3: {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                protoNet.Msg_Card card = Read(value.card, reader);
                ProtoReader.EndSubItem(token, reader);
                if (card != null) {
                    value.card = card;
                }
                break;
            }
            case 4:
                value.time = reader.ReadInt32();
                break;
            case 5: {
                string name = reader.ReadString();
                if (name != null) {
                    value.name = name;
                }
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_Occupy();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Encodes money, exp and rmb unconditionally, then two repeated lists of Msg_Int2
    /// sub-messages: items at field 4 and cards at field 5. Each list element gets its own header
    /// and length prefix.
    /// </summary>
    private static void Write(protoNet.Msg_WinItem value, ProtoWriter writer) {
        if (value.GetType() != typeof(protoNet.Msg_WinItem)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(protoNet.Msg_WinItem), value.GetType());
        }
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.money, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.exp, writer);
        ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value.rmb, writer);
        List<protoNet.Msg_Int2> items = value.items;
        if (items != null) {
            foreach (protoNet.Msg_Int2 item in items) {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        // Cards uses the same Msg_Int2 element type as items; only the field number (5 rather than
        // 4) tells the two lists apart on the wire.
        List<protoNet.Msg_Int2> cards = value.cards;
        if (cards != null) {
            foreach (protoNet.Msg_Int2 card in cards) {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(card, writer);
                Write(card, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Reads the three ints and the two repeated Msg_Int2 fields. Each list loop ends when the next
    /// header has a different field number, so interleaved field-4 and field-5 runs are each read
    /// by their own case.
    /// </summary>
    private static protoNet.Msg_WinItem Read(protoNet.Msg_WinItem value, ProtoReader reader) {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0) {
            if (value == null) {
                value = new protoNet.Msg_WinItem();
                ProtoReader.NoteObject(value, reader);
            }
            switch (field) {
            case 1:
                value.money = reader.ReadInt32();
                break;
            case 2:
                value.exp = reader.ReadInt32();
                break;
            case 3:
                value.rmb = reader.ReadInt32();
                break;
            case 4: {
                // Starts from the current items list, or a new list when items is null, the same
                // as the other repeated readers.
                List<protoNet.Msg_Int2> items = value.items;
                if (items == null) {
                    items = new List<protoNet.Msg_Int2>();
                }
                int fieldNumber = reader.FieldNumber;
                do {
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    protoNet.Msg_Int2 item = Read((protoNet.Msg_Int2)null, reader);
                    ProtoReader.EndSubItem(token, reader);
                    items.Add(item);
                } while (reader.TryReadFieldHeader(fieldNumber));
                break;
            }
            case 5: {
                // The cards loop is a separate case with its own fieldNumber, so a field-5 run
                // that follows a field-4 run is read here rather than inside the items loop.
                List<protoNet.Msg_Int2> cards = value.cards;
                if (cards == null) {
                    cards = new List<protoNet.Msg_Int2>();
                }
                int fieldNumber = reader.FieldNumber;
                do {
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    protoNet.Msg_Int2 card = Read((protoNet.Msg_Int2)null, reader);
                    ProtoReader.EndSubItem(token, reader);
                    cards.Add(card);
                } while (reader.TryReadFieldHeader(fieldNumber));
                break;
            }
            default:
                reader.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            value = new protoNet.Msg_WinItem();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Gives each type its index in knownTypes, for example 9 for Msg_Mail and 12 for Msg_WinItem.
    /// IList.IndexOf returns -1 for any type not in the array, including subclasses of the listed
    /// types.
    /// </summary>
    protected override int GetKeyImpl(Type key) {
        return ((IList)knownTypes).IndexOf(key);
    }

    /// <summary>
    /// Casts value to the class that matches the key and calls its Write overload. The cast fails
    /// with an exception if the object does not match the key.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest) {
        switch (key) {
        // Any key outside 0 to 12 writes nothing and returns without an error.
        default:
            return;
        case 0:
            Write((protoNet.Msg_Int_Str)value, dest);
            return;
        case 1:
            Write((protoNet.Msg_Int2)value, dest);
            return;
        case 2:
            Write((protoNet.Msg_Int3)value, dest);
            return;
        case 3:
            Write((protoNet.Msg_Int4)value, dest);
            return;
        case 4:
            Write((protoNet.Msg_ReInt2)value, dest);
            return;
        case 5:
            Write((protoNet.Msg_ReInt3)value, dest);
            return;
        case 6:
            Write((protoNet.Msg_Int_Str2)value, dest);
            return;
        case 7:
            Write((protoNet.Msg_MyInfo)value, dest);
            return;
        case 8:
            Write((protoNet.Msg_Friend)value, dest);
            return;
        case 9:
            Write((protoNet.Msg_Mail)value, dest);
            return;
        case 10:
            Write((protoNet.Msg_Card)value, dest);
            return;
        case 11:
            Write((protoNet.Msg_Occupy)value, dest);
            return;
        case 12:
            Write((protoNet.Msg_WinItem)value, dest);
            return;
        }
    }

    /// <summary>
    /// Dispatches by key to the Read overload that matches it, passing along value so that an
    /// existing object can be merged into. Each case returns a non-null object built from the
    /// source stream.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source) {
        switch (key) {
        // An unknown key returns null rather than throwing, so a caller sees a null result instead
        // of an exception.
        default:
            return null;
        case 0:
            return Read((protoNet.Msg_Int_Str)value, source);
        case 1:
            return Read((protoNet.Msg_Int2)value, source);
        case 2:
            return Read((protoNet.Msg_Int3)value, source);
        case 3:
            return Read((protoNet.Msg_Int4)value, source);
        case 4:
            return Read((protoNet.Msg_ReInt2)value, source);
        case 5:
            return Read((protoNet.Msg_ReInt3)value, source);
        case 6:
            return Read((protoNet.Msg_Int_Str2)value, source);
        case 7:
            return Read((protoNet.Msg_MyInfo)value, source);
        case 8:
            return Read((protoNet.Msg_Friend)value, source);
        case 9:
            return Read((protoNet.Msg_Mail)value, source);
        case 10:
            return Read((protoNet.Msg_Card)value, source);
        case 11:
            return Read((protoNet.Msg_Occupy)value, source);
        case 12:
            return Read((protoNet.Msg_WinItem)value, source);
        }
    }

    /// <summary>
    /// Takes no arguments and sets up nothing; all the type information is held in the static
    /// knownTypes array.
    /// </summary>
    public protoSerializer() {
    }

    /// <summary>
    /// The position of each type here is its key. Reordering, inserting or removing entries shifts
    /// keys and must be matched in the Serialize and Deserialize switch cases, or values will be
    /// cast to the wrong type.
    /// </summary>
    private static readonly Type[] knownTypes = new Type[]{typeof(protoNet.Msg_Int_Str), typeof(protoNet.Msg_Int2), typeof(protoNet.Msg_Int3), typeof(protoNet.Msg_Int4), typeof(protoNet.Msg_ReInt2), typeof(protoNet.Msg_ReInt3), typeof(protoNet.Msg_Int_Str2), typeof(protoNet.Msg_MyInfo), typeof(protoNet.Msg_Friend), typeof(protoNet.Msg_Mail), typeof(protoNet.Msg_Card), typeof(protoNet.Msg_Occupy), typeof(protoNet.Msg_WinItem)};
}
