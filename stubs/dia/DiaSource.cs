// Stand-in for the DIA SDK (Microsoft's msdia COM server), which cannot be had here. It serves the
// calls the helper's DIA session makes: it opens the PDB that the image's CodeView debug record
// names (beside the image or on the search path) and takes it when its GUID and age are the
// record's, reads its MSF streams, the DBI stream and the symbol record stream, and gives the
// public and global symbols with their names and RVAs.
// Parameters, locals, source lines and frame data live in the PDB's module streams, which it does
// not read: there it reports none. Undecorated names come from llvm-undname where it is installed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Dia
{
    internal enum SymTag : uint
    {
        Null = 0,
        Exe = 1,
        Function = 5,
        Data = 7,
        PublicSymbol = 10
    }

    internal class DiaSymbol
    {
        public SymTag symTag;
        public string name;
        public string undecoratedName;
        public uint relativeVirtualAddress;
        public ulong length;
    }

    internal class DiaSession
    {
        public ulong loadAddress;
        public DiaSymbol globalScope = new DiaSymbol { symTag = SymTag.Exe };
        internal List<DiaSymbol> Symbols = new List<DiaSymbol>();

        // The children of a scope with a tag: the global scope holds the public and global
        // symbols; functions hold no parameters or locals here
        public List<DiaSymbol> findChildren(DiaSymbol parent, SymTag symTag)
        {
            List<DiaSymbol> children = new List<DiaSymbol>();
            if (parent == globalScope)
            {
                children.AddRange(Symbols.FindAll(symbol => symTag == SymTag.Null || symbol.symTag == symTag));
            }
            return children;
        }

        // Source lines and frame data: none
        public List<uint> findLinesByRVA(uint rva, uint length)
        {
            return new List<uint>();
        }

        public List<uint> getFrameData()
        {
            return new List<uint>();
        }
    }

    internal class DiaSource
    {
        private string pdbPath;
        private uint[] sectionAddresses;

        // Finds the PDB the image names and checks that it is a whole MSF file whose PDB info
        // stream (its version, signature and age, then its GUID) has the record's GUID and age
        public bool loadDataForExe(string executable, string searchPath)
        {
            byte[] image = File.ReadAllBytes(executable);
            Guid guid;
            uint age;
            string pdbName = CodeViewPdbName(image, out sectionAddresses, out guid, out age);
            if (pdbName == null)
            {
                return false;
            }
            List<string> candidates = new List<string> { pdbName, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(executable)), Path.GetFileName(pdbName.Replace('\\', '/'))) };
            foreach (string directory in (searchPath ?? "").Split(';'))
            {
                if (directory.Length > 0)
                {
                    candidates.Add(Path.Combine(directory, Path.GetFileName(pdbName.Replace('\\', '/'))));
                }
            }
            pdbPath = candidates.Find(File.Exists);
            MsfFile msf = pdbPath != null ? new MsfFile(File.ReadAllBytes(pdbPath)) : null;
            if (msf == null || !msf.Valid)
            {
                return false;
            }
            byte[] info = msf.Stream(1);
            return GuidAt(info, 12) == guid && BitConverter.ToUInt32(info, 8) == age;
        }

        public DiaSession openSession()
        {
            DiaSession session = new DiaSession();
            MsfFile msf = new MsfFile(File.ReadAllBytes(pdbPath));
            byte[] dbi = msf.Stream(3);
            // The DBI header names the symbol record stream at offset 20
            byte[] records = msf.Stream(BitConverter.ToUInt16(dbi, 20));
            List<string> names = new List<string>();

            for (int offset = 0; offset + 4 <= records.Length;)
            {
                int length = BitConverter.ToUInt16(records, offset);
                int kind = BitConverter.ToUInt16(records, offset + 2);
                // S_PUB32: flags, offset, segment, name; S_GDATA32 and S_LDATA32: type, offset,
                // segment, name
                if ((kind == 0x110E || kind == 0x110D || kind == 0x110C) && offset + 14 <= records.Length)
                {
                    uint symbolOffset = BitConverter.ToUInt32(records, offset + 8);
                    int segment = BitConverter.ToUInt16(records, offset + 12);
                    int end = Array.IndexOf(records, (byte)0, offset + 14);
                    if (segment >= 1 && segment <= sectionAddresses.Length && end > 0)
                    {
                        DiaSymbol symbol = new DiaSymbol();
                        symbol.symTag = kind == 0x110E ? SymTag.PublicSymbol : SymTag.Data;
                        symbol.name = Encoding.UTF8.GetString(records, offset + 14, end - offset - 14);
                        symbol.relativeVirtualAddress = sectionAddresses[segment - 1] + symbolOffset;
                        session.Symbols.Add(symbol);
                        names.Add(symbol.name);
                    }
                }
                offset += length + 2;
            }

            string[] undecorated = Undecorate(names);
            for (int i = 0; i < session.Symbols.Count; i++)
            {
                session.Symbols[i].undecoratedName = undecorated[i];
            }
            // A symbol reaches to the next one
            List<DiaSymbol> byAddress = new List<DiaSymbol>(session.Symbols);
            byAddress.Sort((first, second) => first.relativeVirtualAddress.CompareTo(second.relativeVirtualAddress));
            for (int i = 0; i + 1 < byAddress.Count; i++)
            {
                byAddress[i].length = byAddress[i + 1].relativeVirtualAddress - byAddress[i].relativeVirtualAddress;
            }
            return session;
        }

        // The PDB name, GUID and age of the image's CodeView (RSDS) debug record, and its sections'
        // addresses
        private static string CodeViewPdbName(byte[] image, out uint[] sections, out Guid guid, out uint age)
        {
            int ntHeaders = BitConverter.ToInt32(image, 0x3C);
            int count = BitConverter.ToUInt16(image, ntHeaders + 6);
            int optionalHeader = ntHeaders + 24;
            int sectionTable = optionalHeader + BitConverter.ToUInt16(image, ntHeaders + 20);
            sections = new uint[count];
            for (int i = 0; i < count; i++)
            {
                sections[i] = BitConverter.ToUInt32(image, sectionTable + 40 * i + 12);
            }
            // The debug directory of a PE32+ image: the seventh data directory
            uint debugRVA = BitConverter.ToUInt32(image, optionalHeader + 112 + 6 * 8);
            uint debugSize = BitConverter.ToUInt32(image, optionalHeader + 112 + 6 * 8 + 4);
            int debug = FileOffset(image, sectionTable, count, debugRVA);
            guid = Guid.Empty;
            age = 0;
            for (int entry = 0; debug >= 0 && entry < debugSize / 28; entry++)
            {
                int record = debug + 28 * entry;
                int data = (int)BitConverter.ToUInt32(image, record + 24);
                if (BitConverter.ToUInt32(image, record + 12) == 2 && BitConverter.ToUInt32(image, data) == 0x53445352)
                {
                    guid = GuidAt(image, data + 4);
                    age = BitConverter.ToUInt32(image, data + 20);
                    int end = Array.IndexOf(image, (byte)0, data + 24);
                    return Encoding.UTF8.GetString(image, data + 24, end - data - 24);
                }
            }
            return null;
        }

        private static Guid GuidAt(byte[] bytes, int offset)
        {
            byte[] guid = new byte[16];
            Array.Copy(bytes, offset, guid, 0, 16);
            return new Guid(guid);
        }

        private static int FileOffset(byte[] image, int sectionTable, int count, uint rva)
        {
            for (int i = 0; i < count; i++)
            {
                int header = sectionTable + 40 * i;
                uint address = BitConverter.ToUInt32(image, header + 12);
                if (rva >= address && rva < address + BitConverter.ToUInt32(image, header + 16))
                {
                    return (int)(rva - address + BitConverter.ToUInt32(image, header + 20));
                }
            }
            return -1;
        }

        // Names as llvm-undname undecorates them, one a line; as stored where it is missing
        private static string[] Undecorate(List<string> names)
        {
            string[] undecorated = names.ToArray();
            try
            {
                ProcessStartInfo start = new ProcessStartInfo("llvm-undname");
                start.RedirectStandardInput = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.UseShellExecute = false;
                using (Process undname = Process.Start(start))
                {
                    // What it cannot undecorate it says on its error output
                    undname.BeginErrorReadLine();
                    undname.StandardInput.Write(string.Join("\n", names) + "\n");
                    undname.StandardInput.Close();
                    string[] lines = undname.StandardOutput.ReadToEnd().Split('\n');
                    undname.WaitForExit();
                    // Each name is echoed, then its undecorated form and a blank line
                    int n = 0;
                    for (int i = 0; i + 1 < lines.Length && n < names.Count; i++)
                    {
                        if (lines[i] == names[n])
                        {
                            string result = lines[i + 1];
                            undecorated[n] = result.StartsWith("error:") || result.Length == 0 ? names[n] : result;
                            n++;
                            i++;
                        }
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // llvm-undname is not installed
            }
            return undecorated;
        }
    }

    /// <summary>
    /// A multi-stream file (MSF 7.00): a superblock, the directory's block map, the directory of
    /// stream sizes and blocks, and the streams in blocks. It is not valid when it is not one, or
    /// when it is cut short and blocks it names lie past its end.
    /// </summary>
    internal class MsfFile
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("Microsoft C/C++ MSF 7.00\r\n\x1a" + "DS\0\0\0");
        private readonly byte[] file;
        private readonly int blockSize;
        private readonly uint[] streamSizes;
        private readonly List<uint[]> streamBlocks = new List<uint[]>();
        public readonly bool Valid;

        public MsfFile(byte[] file)
        {
            this.file = file;
            for (int i = 0; i < Magic.Length; i++)
            {
                if (file.Length < 56 || file[i] != Magic[i])
                {
                    return;
                }
            }
            blockSize = BitConverter.ToInt32(file, 32);
            int directoryBytes = BitConverter.ToInt32(file, 44);
            uint blockMapBlock = BitConverter.ToUInt32(file, 52);
            if (!InFile(blockMapBlock))
            {
                return;
            }
            int blockMap = (int)blockMapBlock * blockSize;
            byte[] directory = new byte[directoryBytes];
            for (int i = 0; i * blockSize < directoryBytes; i++)
            {
                uint block = BitConverter.ToUInt32(file, blockMap + 4 * i);
                if (!InFile(block))
                {
                    return;
                }
                Array.Copy(file, block * blockSize, directory, i * blockSize, Math.Min(blockSize, directoryBytes - i * blockSize));
            }

            int streams = BitConverter.ToInt32(directory, 0);
            int position = 4 + 4 * streams;
            streamSizes = new uint[streams];
            for (int i = 0; i < streams; i++)
            {
                uint size = BitConverter.ToUInt32(directory, 4 + 4 * i);
                streamSizes[i] = size == 0xFFFFFFFF ? 0 : size;
                uint[] blocks = new uint[(streamSizes[i] + blockSize - 1) / blockSize];
                for (int j = 0; j < blocks.Length; j++, position += 4)
                {
                    blocks[j] = BitConverter.ToUInt32(directory, position);
                    if (!InFile(blocks[j]))
                    {
                        return;
                    }
                }
                streamBlocks.Add(blocks);
            }
            Valid = true;
        }

        // Whether a block lies whole inside the file
        private bool InFile(uint block)
        {
            return ((long)block + 1) * blockSize <= file.Length;
        }

        public byte[] Stream(int index)
        {
            byte[] stream = new byte[streamSizes[index]];
            for (int i = 0; i < streamBlocks[index].Length; i++)
            {
                Array.Copy(file, streamBlocks[index][i] * blockSize, stream, i * blockSize, Math.Min(blockSize, stream.Length - i * blockSize));
            }
            return stream;
        }
    }
}
