/*
 * Exercises the .NET side of the browser on Managed.exe: the type, method and metadata-table
 * nodes, record detail text, and IL listings with their resolved token names. It also checks the
 * DotNET reader's table-size rules, reached through reflection. Tokens carry the metadata table
 * number in their top byte and the row in the low three bytes. So 0x06000003 is MethodDef row 3,
 * 0x0A is MemberRef, 0x1B is TypeSpec, 0x08 is Param and 0x70 is a user string.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using PEBrowse64;

namespace PEBrowse64.Tests
{
    public unsafe class DotNETTests : FormTest
    {
        static string[] Detail(MainForm form, params string[] path)
        {
            return Program.Lines(Program.OpenView(form, Program.Node(form, path), "ViewDetailMenuItem_Click"), "DetailListBox");
        }

        // The listing's instructions as offset, mnemonic and branch targets, as monodis prints them
        static string[] Instructions(Form view)
        {
            // Skip(1) drops the listing's first line. Each remaining line must have at least an
            // offset and a mnemonic, or parts[1] throws.
            return Program.Lines(view, "ILDisassemblyListBox").Skip(1).Select(line =>
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string text = parts[0] + " " + parts[1];
                // A third word starting with "0x" is a token, so it and its name are dropped while
                // branch targets stay. "IL_0014:  ldstr 0x70000001  \"zero\"" becomes "IL_0014:
                // ldstr", and "IL_0012:  br.s IL_0026" stays whole.
                if (parts.Length > 2 && !parts[2].StartsWith("0x"))
                {
                    text += " " + string.Join(" ", parts.Skip(2));
                }
                return text;
            }).ToArray();
        }

        [Fact]
        public void TheNodesListTypesMethodsFieldsAndMembers()
        {
            MainForm form = Program.Browse("Managed.exe");
            // TypeDef (6) counts six rows while five types are listed. Add, Twice and Describe are
            // MethodDef rows 1 to 3 and appear in that order.
            Assert.Equal(new[] { "Sample.Counter", "Sample.Program", "Zoo.IAnimal", "Zoo.Cat", "Zoo.Keeper`1" }, Program.Children(form, ".NET Methods"));
            Assert.Equal(new[] { "Add", "Twice", "Describe", ".ctor", ".cctor" }, Program.Children(form, ".NET Methods", "Sample.Counter"));
            Assert.Equal(new[] { "0x04000001 total", "0x04000002 Label" }, Program.Children(form, ".NET MetaData", "Field (2)"));
            string[] members = Program.Children(form, ".NET MetaData", "MemberRef (20)");
            Assert.Contains("0x0A000007 System.Object::.ctor", members);
            Assert.Contains("0x0A000008 System.Console::WriteLine", members);
            Assert.Contains("0x02000003 Sample.Program", Program.Children(form, ".NET MetaData", "TypeDef (6)"));
        }

        [Fact]
        public void DetailOfTheCLRHeaderAndOfRecords()
        {
            MainForm form = Program.Browse("Managed.exe");
            Assert.Contains("EntryPointToken: 0x06000006 Main", Detail(form, "Optional Header", "CLR Header"));
            string[] type = Detail(form, ".NET MetaData", "TypeDef (6)", "0x02000002 Sample.Counter");
            // type[2] is the TypeName line, which shows its string-heap offset in hex followed by
            // the quoted name.
            Assert.Contains("TypeName: 0x", type[2]);
            Assert.EndsWith(" \"Counter\"", type[2]);
            // Coded indexes are printed raw and then resolved after "->"; here Extends resolves to
            // TypeRef row 6.
            Assert.Contains(type, line => line.StartsWith("Extends: 0x") && line.EndsWith(" -> 0x01000006 System.Object"));
            // List columns are plain row numbers: MethodList 0x1 starts Sample.Counter's methods
            // at MethodDef row 1, and ParamList 0x3 points at Param row 3.
            Assert.Contains("MethodList: 0x1 -> 0x06000001 Add", type);
            string[] method = Detail(form, ".NET MetaData", "MethodDef (11)", "0x06000003 Describe");
            Assert.Contains("RVA: 0x2073", method);
            Assert.Contains("ParamList: 0x3 -> 0x08000003 kind", method);
            string[] member = Detail(form, ".NET MetaData", "MemberRef (20)", "0x0A000008 System.Console::WriteLine");
            Assert.Contains(member, line => line.StartsWith("Class: 0x") && line.EndsWith(" -> 0x0100000B System.Console"));
        }

        [Fact]
        public void AGenericInstanceIsNamedFromItsSignature()
        {
            MainForm form = Program.Browse("Managed.exe");
            Form view = Program.OpenView(form, Program.Node(form, ".NET Methods", "Zoo.Keeper`1", "Names"), "ViewDisassemblyMenuItem_Click");
            string[] lines = Program.Lines(view, "ILDisassemblyListBox");
            // TypeSpec names come from their signatures: List`1 instantiated with Zoo.IAnimal, and
            // Enumerator<Zoo.IAnimal> as the operand of the constrained. prefix.
            Assert.Contains(lines, line => line.EndsWith("callvirt 0x0A00000A  System.Collections.Generic.List`1<Zoo.IAnimal>::Add"));
            Assert.Contains(lines, line => line.EndsWith("constrained. 0x1B000002  Enumerator<Zoo.IAnimal>"));
            string[] member = Detail(form, ".NET MetaData", "MemberRef (20)", "0x0A00000A System.Collections.Generic.List`1<Zoo.IAnimal>::Add");
            Assert.Contains(member, line => line.StartsWith("Class: 0x") && line.EndsWith(" -> 0x1B000001 System.Collections.Generic.List`1<Zoo.IAnimal>"));
            // Lists of a type's and a method's type parameter, and of an array of a primitive
            Assert.Equal(new[] {
                "0x1B000001 System.Collections.Generic.List`1<Zoo.IAnimal>",
                "0x1B000002 Enumerator<Zoo.IAnimal>",
                "0x1B000003 System.Collections.Generic.List`1<!0>",
                "0x1B000004 System.Collections.Generic.List`1<!!0>",
                "0x1B000005 System.Collections.Generic.List`1<int32[]>" }, Program.Children(form, ".NET MetaData", "TypeSpec (5)"));
        }

        [Fact]
        public void ILDisassemblyShowsWhatMonodisShows()
        {
            MainForm form = Program.Browse("Managed.exe");
            Form view = Program.OpenView(form, Program.Node(form, ".NET Methods", "Sample.Counter", "Describe"), "ViewDisassemblyMenuItem_Click");
            Assert.Equal("ILDisassembly of Sample.Counter:Describe (0x06000003)", view.Text);
            // With the object-code column off, the offset and mnemonic are the first two words of
            // each line, which Instructions relies on.
            Program.Call(view, "ILDisassemblyDisplayObjectCodeMenuItem_Click", view, EventArgs.Empty);
            // The switch at IL_0001 takes an opcode byte, a 4-byte count and three 4-byte targets,
            // 17 bytes in all. It ends at 0x12, and its targets are +2, +8 and +14 from there. The
            // two-byte br.s ends at 0x14 and adds 0x12 to reach IL_0026.
            Assert.Equal(new[] {
                "IL_0000: ldarg.1",
                "IL_0001: switch (IL_0014, IL_001a, IL_0020)",
                "IL_0012: br.s IL_0026",
                "IL_0014: ldstr", "IL_0019: ret",
                "IL_001a: ldstr", "IL_001f: ret",
                "IL_0020: ldstr", "IL_0025: ret",
                "IL_0026: ldsfld",
                "IL_002b: ldarga.s 1",
                "IL_002d: call",
                "IL_0032: call",
                "IL_0037: ret" }, Instructions(view).Select(line => line.Replace(":  ", ": ")).ToArray());
            string[] lines = Program.Lines(view, "ILDisassemblyListBox");
            // The full lines keep two spaces after the offset and after the token, with the
            // resolved string, field or member at the end.
            Assert.Contains("IL_0014:  ldstr 0x70000001  \"zero\"", lines);
            Assert.Contains("IL_0026:  ldsfld 0x04000002  Label", lines);
            Assert.Contains("IL_0032:  call 0x0A000006  System.String::Concat", lines);
        }

        [Fact]
        public void ADoubleClickOnACallOpensTheCalledMethod()
        {
            MainForm form = Program.Browse("Managed.exe");
            Form view = Program.OpenView(form, Program.Node(form, ".NET Methods", "Sample.Counter", "Add"), "ViewDisassemblyMenuItem_Click");
            ListBox list = Program.Field<ListBox>(view, "ILDisassemblyListBox");
            list.SelectedIndex = Program.Lines(view, "ILDisassemblyListBox").ToList().FindIndex(line => line.StartsWith("IL_001f:"));
            // A double click on the call at IL_001f opens the called method in a new MDI child,
            // found as the last one.
            Program.Call(view, "ILDisassemblyListBox_DoubleClick", view, EventArgs.Empty);
            Form called = form.MdiChildren.Last();
            Assert.Equal("ILDisassembly of Sample.Counter:Twice (0x06000002)", called.Text);
            Program.Call(called, "ILDisassemblyDisplayObjectCodeMenuItem_Click", called, EventArgs.Empty);
            Assert.Equal(new[] { "IL_0000: ldarg.0", "IL_0001: ldc.i4.2", "IL_0002: mul", "IL_0003: ret" }, Instructions(called).Select(line => line.Replace(":  ", ": ")).ToArray());
        }

        /// <summary>
        /// Matches the private DotNET method's signature so Delegate.CreateDelegate can bind it to
        /// one instance.
        /// </summary>
        delegate uint AdvanceToNextRecord(ulong TableMask, ref byte* p);

        // A TypeDef record: Flags, TypeName, TypeNamespace, Extends, FieldList and MethodList
        static uint TypeDefSize(DotNET metadata)
        {
            MethodInfo method = typeof(DotNET).GetMethod("AdvanceToNextRecord", BindingFlags.Instance | BindingFlags.NonPublic);
            AdvanceToNextRecord advance = (AdvanceToNextRecord)Delegate.CreateDelegate(typeof(AdvanceToNextRecord), metadata, method);
            byte* p = null;
            // Mask bit 2 selects the TypeDef table. p starts at null, so once the method moves p
            // past one record, its value equals the record size, which is checked against the
            // return value.
            uint size = advance(4ul, ref p);
            Assert.Equal(size, (uint)(ulong)p);
            return size;
        }

        [Fact]
        public void TableSizeRules()
        {
            DotNET metadata = new DotNET();
            // With small heaps and counts, each of the five columns after the 4-byte Flags takes 2
            // bytes: 4 + 5 × 2 = 14. Large string offsets widen TypeName and TypeNamespace to 4
            // bytes, giving 18.
            Assert.Equal(14u, TypeDefSize(metadata));
            // Large strings widen both names
            typeof(DotNET).GetField("bLargeStringOffset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(metadata, true);
            Assert.Equal(18u, TypeDefSize(metadata));
            // A TypeDefOrRef index has two tag bits: 2^14 TypeSpecs make it large
            metadata.SetRecordCount(134217728ul, 16383u);
            Assert.Equal(18u, TypeDefSize(metadata));
            metadata.SetRecordCount(134217728ul, 16384u);
            Assert.Equal(20u, TypeDefSize(metadata));
            // A RID is large past 65535 rows
            metadata.SetRecordCount(64ul, 65536u);
            Assert.Equal(22u, TypeDefSize(metadata));
            // TypeOrMethodDef has one tag bit, HasCustomAttribute five
            metadata.ResetTableCounts();
            metadata.SetRecordCount(64ul, 32767u);
            Assert.False(metadata.LargeTypeOrMethodToken());
            metadata.SetRecordCount(64ul, 32768u);
            Assert.True(metadata.LargeTypeOrMethodToken());
            // This count must replace the earlier 32768: were it added, 34816 would pass 2^15 and
            // LargeMethodDefOrRefToken would be true. With five tag bits, 2^11 = 2048 rows already
            // widen HasCustomAttribute.
            metadata.SetRecordCount(64ul, 2048u);
            Assert.True(metadata.LargeHasCustomAttributeToken());
            Assert.False(metadata.LargeMethodDefOrRefToken());
        }
    }
}
