// The reply script of the game server stand-in: which messages answer which request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// A plain text file, one rule a line ('#' starts a comment):
	///   account NAME PASSWORD [home]   a registered account; home: a player past the tutorial, whose
	///                                  login gets no 2/1 (the client enters through its 2/9); an
	///                                  account is past it too once it sends the tutorial's last flag 7/1 [7]
	///   login => M/S VALUES            pushed after a successful login, before 2/1
	///   M/S => M/S VALUES              a reply to the game server's request M/S
	///   M/S VALUES => M/S VALUES       a reply to the request M/S whose payload begins with those VALUES
	///                                  (the rules of the longest such beginning answer it)
	///   mfc M/S => M/S VALUES          a reply to the MFC server's request M/S
	/// VALUES are TYPE:VALUE, TYPE one of u8 i8 u16 i16 i32 u32 f32 i64 u64 f64 bool str (u16 length +
	/// UTF-16) str8 (u16 length + UTF-8); a value with spaces is written in double quotes.
	/// A request has as many replies, in order, as it has lines.
	/// </summary>
	public class Script
	{
		public readonly List<(string name, string password)> Accounts = new List<(string, string)>();
		public readonly HashSet<string> Home = new HashSet<string>();
		public readonly List<Msg> LoginPushes = new List<Msg>();
		readonly Dictionary<(bool mfc, byte main, byte sub), List<(byte[] request, Msg reply)>> replies = new Dictionary<(bool, byte, byte), List<(byte[], Msg)>>();

		public static Script Load(string path)
		{
			var script = new Script();
			int number = 0;
			foreach (string raw in File.ReadAllLines(path))
			{
				number++;
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0)
					continue;
				try { script.Parse(line); }
				catch (Exception e) { throw new FormatException($"{path}:{number}: {e.Message}", e); }
			}
			return script;
		}

		public IEnumerable<Msg> RepliesTo(bool mfc, byte main, byte sub, byte[] payload)
		{
			if (!replies.TryGetValue((mfc, main, sub), out var list))
				return new List<Msg>();
			var matching = list.Where(r => payload.AsSpan().StartsWith(r.request)).ToList();
			int longest = matching.Count == 0 ? 0 : matching.Max(r => r.request.Length);
			return matching.Where(r => r.request.Length == longest).Select(r => r.reply);
		}

		void Parse(string line)
		{
			var words = Split(line);
			if (words[0] == "account")
			{
				Accounts.Add((words[1], words[2]));
				if (words.Count > 3 && words[3] == "home")
					Home.Add(words[1]);
				return;
			}
			bool mfc = words[0] == "mfc";
			int at = mfc ? 1 : 0, arrow = words.IndexOf("=>");
			if (arrow <= at)
				throw new FormatException("expected =>");
			var msg = Message(words, arrow + 1);
			if (words[at] == "login")
			{
				LoginPushes.Add(msg);
				return;
			}
			var key = (mfc, Kinds(words[at]).main, Kinds(words[at]).sub);
			if (!replies.ContainsKey(key))
				replies[key] = new List<(byte[], Msg)>();
			replies[key].Add((Message(words.GetRange(0, arrow), at).Payload, msg));
		}

		/// <summary>"M/S VALUES": one message.</summary>
		public static Msg ParseMessage(string text)
		{
			return Message(Split(text), 0);
		}

		static Msg Message(List<string> words, int from)
		{
			var (main, sub) = Kinds(words[from]);
			var writer = new Writer();
			for (int i = from + 1; i < words.Count; i++)
				writer.Value(words[i]);
			return new Msg(0, main, sub, writer.ToArray());
		}

		static (byte main, byte sub) Kinds(string word)
		{
			var parts = word.Split('/');
			return (byte.Parse(parts[0]), byte.Parse(parts[1]));
		}

		static List<string> Split(string line)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool quoted = false;
			foreach (char c in line + " ")
			{
				if (c == '"')
					quoted = !quoted;
				else if (c == ' ' && !quoted)
				{
					if (word.Length > 0)
						words.Add(word.ToString());
					word.Clear();
				}
				else
					word.Append(c);
			}
			return words;
		}

		/// <summary>Writes values little-endian, as the client's PacketData reads them.</summary>
		public class Writer
		{
			readonly MemoryStream stream = new MemoryStream();
			readonly BinaryWriter writer;

			public Writer() { writer = new BinaryWriter(stream); }

			public byte[] ToArray() { return stream.ToArray(); }
			public void U8(byte v) { writer.Write(v); }
			public void U16(ushort v) { writer.Write(v); }
			public void U32(uint v) { writer.Write(v); }

			public void Str(string v)
			{
				writer.Write((ushort)v.Length);
				writer.Write(Encoding.Unicode.GetBytes(v));
			}

			public void Value(string token)
			{
				int colon = token.IndexOf(':');
				string type = token.Substring(0, colon), v = token.Substring(colon + 1);
				var inv = CultureInfo.InvariantCulture;
				switch (type)
				{
					case "u8": writer.Write(byte.Parse(v)); break;
					case "i8": writer.Write(sbyte.Parse(v)); break;
					case "bool": writer.Write((byte)(v == "true" || v == "1" ? 1 : 0)); break;
					case "u16": writer.Write(ushort.Parse(v)); break;
					case "i16": writer.Write(short.Parse(v)); break;
					case "i32": writer.Write(int.Parse(v)); break;
					case "u32": writer.Write(uint.Parse(v)); break;
					case "f32": writer.Write(float.Parse(v, inv)); break;
					case "i64": writer.Write(long.Parse(v)); break;
					case "u64": writer.Write(ulong.Parse(v)); break;
					case "f64": writer.Write(double.Parse(v, inv)); break;
					case "str": Str(v); break;
					case "str8":
						var bytes = Encoding.UTF8.GetBytes(v);
						writer.Write((ushort)bytes.Length);
						writer.Write(bytes);
						break;
					default: throw new FormatException("unknown type " + type);
				}
			}
		}
	}
}
