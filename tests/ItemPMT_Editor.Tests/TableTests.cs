/*
 * Exercises the item table view models on byte records built here. Each test loads bytes into a
 * row, group or list, checks the names and shifted values the editor shows, and expects Get to
 * return the loaded bytes unless a field was edited. WeaponRecord and Combination lay out those
 * records, and the arguments to Tables.NewItemPMT are the item names that row IDs index, as the
 * assertions show.
 */
using System;
using System.IO;
using System.Linq;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel;
using ItemPMT_Editor.ViewModel.Armor;
using ItemPMT_Editor.ViewModel.Attack_Animation;
using ItemPMT_Editor.ViewModel.Combination;
using ItemPMT_Editor.ViewModel.Mag;
using ItemPMT_Editor.ViewModel.Stat_Boost;
using ItemPMT_Editor.ViewModel.Tech_Boost;
using ItemPMT_Editor.ViewModel.Tool;
using ItemPMT_Editor.ViewModel.Unit;
using ItemPMT_Editor.ViewModel.Weapon;
using ItemPMT_Editor.ViewModel.Weapon_Range;
using Xunit;

public class TableTests
{
    /// <summary>
    /// Zero-filled weapon record: ID at 0, a short 7 at 4, class bits at 12, ATPMin at 14, a 9 at
    /// 26 and the attack bits at 43.
    /// </summary>
    private static byte[] WeaponRecord(int id, ushort classBits, byte attack)
    {
        byte[] data = new byte[WeaponPMT.Size];
        BitConverter.GetBytes(id).CopyTo(data, 0);
        BitConverter.GetBytes((short)7).CopyTo(data, 4);
        BitConverter.GetBytes(classBits).CopyTo(data, 12);
        BitConverter.GetBytes((short)-20).CopyTo(data, 14);
        data[26] = 9;
        data[43] = attack;
        return data;
    }

    [Fact]
    public void WeaponGroupNamesRowsAndWritesEditedFieldsBack()
    {
        ItemPMT ipmt = Tables.NewItemPMT("Monomate", "Saber", "Brand");
        WeaponGroup group = new WeaponGroup(ipmt) { Index = 0x000100 };
        // Two rows: ID 1 with class bits 0 and 6 and attack bit 3, and ID 5, past the three names.
        byte[] data = WeaponRecord(1, 0x0041, 0x08).Concat(WeaponRecord(5, 0, 0)).ToArray();

        group.Set(data);

        WeaponPMT saber = group.List[0];
        // Row ItemIDs are the group's Index plus the row position: 0x000100 and 0x000101.
        Assert.Equal(new uint[] { 0x000100, 0x000101 }, group.List.Select(r => r.ItemID));
        Assert.Equal("Saber", saber.Name);
        Assert.Equal(C.out_of_bounds, group.List[1].Name);
        Assert.Equal((short)-20, saber.ATPMin);
        // 0x0041 has only bits 0 and 6 set.
        Assert.True(saber.Class.Flags[0] && saber.Class.Flags[6] && !saber.Class.Flags[1]);
        Assert.True(saber.Attack.Flags[3]);
        Assert.Equal("Hunter", saber.Class.Names[0]);
        Assert.Equal(data, group.Get());

        // Turning on flag 1 adds 0x02, so 0x0041 becomes 0x0043 in the written bytes, and ID 2
        // renames the row Brand at once.
        saber.Class.Flags[1] = true;
        saber.ID = 2;
        Assert.Equal("Brand", saber.Name);
        Assert.Equal((ushort)0x0043, BitConverter.ToUInt16(group.Get(), 12));
        Assert.Equal(2, BitConverter.ToInt32(group.Get(), 0));

        // An empty group can be chosen; no row is selected.
        ipmt.ArmorVM.SelectedGroup = ipmt.ArmorVM.Group[0];
        ipmt.ToolVM.SelectedGroup = new ToolGroup(ipmt);
        Assert.Null(ipmt.ArmorVM.SelectedRow);
        Assert.Null(ipmt.ToolVM.SelectedRow);
    }

    [Fact]
    public void CopiedRowPastesEveryFieldAndItsStars()
    {
        ItemPMT ipmt = Tables.NewItemPMT("Frame", "Barrier");
        WeaponPMT weapon = new WeaponPMT(ipmt);
        weapon.Set(WeaponRecord(1, 0x00FF, 0x01));
        weapon.Stars = 9;
        WeaponPMT pasted = new WeaponPMT(ipmt);

        // The row goes through base64 and back as copied text would, and Get(true) with Set(...,
        // true) carries the stars too.
        pasted.Set(Convert.FromBase64String(Convert.ToBase64String(weapon.Get(true))), true);

        Assert.Equal(weapon.Get(true), pasted.Get(true));
        Assert.Equal(9, pasted.Stars);

        // Armor shows model and texture with offsets and the level one-based; the bytes stay.
        byte[] armorData = new byte[ArmorPMT.Size + 1];
        BitConverter.GetBytes(1).CopyTo(armorData, 0);
        BitConverter.GetBytes((short)3).CopyTo(armorData, 4);
        BitConverter.GetBytes((short)-1).CopyTo(armorData, 6);
        armorData[20] = 19;
        armorData[32] = 4;
        ArmorPMT armor = new ArmorPMT(ipmt);
        armor.Set(armorData, true);
        // Stored model 3 shows as 357 while stored texture -1 shows unchanged, and level byte 19
        // shows as 20.
        Assert.Equal(357, armor.Model);
        Assert.Equal(-1, armor.Texture);
        Assert.Equal(20, armor.ReqLevel);
        Assert.Equal("Barrier", armor.Name);
        Assert.Equal(armorData, armor.Get(true));

        byte[] unitData = new byte[UnitPMT.Size + 1];
        // A nonzero byte past the record, so its return is checked, not just zeros.
        unitData[UnitPMT.Size] = 7;
        UnitPMT unit = new UnitPMT(ipmt);
        unit.Set(unitData, true);
        Assert.Equal(unitData, unit.Get(true));
    }

    [Fact]
    public void RecordsShowShiftedValuesAndWriteTheFileValuesBack()
    {
        ItemPMT ipmt = Tables.NewItemPMT();

        // Techniques are stored one lower (0xFF for none) and boosts as float multipliers.
        byte[] boost = new byte[TechBoostPMT.Size];
        // Byte 0xFF names no technique, 18 names the last technique Megid and 0 names Foie; the
        // multiplier 1.25 shows as 125.
        boost[0] = 0xFF;
        boost[8] = 18;
        BitConverter.GetBytes(1.25f).CopyTo(boost, 12);
        boost[16] = 0;
        TechBoostPMT techBoost = new TechBoostPMT(ipmt);
        techBoost.Set(boost);
        Assert.Equal(C.None, techBoost.Tech1String);
        Assert.Equal("Megid", techBoost.Tech2String);
        Assert.Equal("Foie", techBoost.Tech3String);
        Assert.Equal(125u, techBoost.Boost2);
        Assert.Equal(boost, techBoost.Get());

        // A mag's PB is stored one lower, and its model and texture without their offsets.
        byte[] mag = new byte[MagPMT.Size];
        BitConverter.GetBytes((short)2).CopyTo(mag, 4);
        BitConverter.GetBytes((short)-1).CopyTo(mag, 6);
        // Stored model 2 shows as 0x111; PB byte 0xFF shows as None, and trigger byte 4 names the
        // fifth PBTriggerBoostList entry.
        mag[14] = 0xFF;
        mag[16] = 4;
        MagPMT magRow = new MagPMT(ipmt);
        magRow.Set(mag);
        Assert.Equal(0x111, magRow.Model);
        Assert.Equal(-1, magRow.Texture);
        Assert.Equal("None", magRow.PBString);
        Assert.Equal("Shifta + Deband", magRow.PBFullString);
        Assert.Equal(mag, magRow.Get());

        // Angles are stored in 65536ths of a turn.
        byte[] range = new byte[WeaponRangePMT.Size];
        // 16384 is a quarter of 65536, so the horizontal angle shows as 90 degrees.
        BitConverter.GetBytes(16384).CopyTo(range, 8);
        WeaponRangePMT rangeRow = new WeaponRangePMT();
        rangeRow.Set(range);
        Assert.Equal(90u, rangeRow.HAngle);
        Assert.Equal(range, rangeRow.Get());

        // A stat past the end of the stat list is named out of bounds and kept.
        byte[] stats = { 1, 0x40, 5, 0, 0, 0 };
        StatBoostPMT statBoost = new StatBoostPMT(ipmt);
        statBoost.Set(stats);
        // Stat 1 names ATP+, while 0x40 is 64, far past the 17 entries of StatBoostList.
        Assert.Equal("ATP+", statBoost.Stat1String);
        Assert.Equal(C.out_of_bounds, statBoost.Stat2String);
        Assert.Equal(stats, statBoost.Get());
    }

    /// <summary>
    /// A 16-byte combination record: use, equip and result IDs as three 3-byte numbers, high byte
    /// first, then fixed bytes.
    /// </summary>
    private static byte[] Combination(uint use, uint equip, uint result)
    {
        byte[] data = { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 3, 0xFF, 0, 0, 0 };
        uint[] ids = { use, equip, result };
        for (int i = 0; i < ids.Length; i++)
        {
            data[i * 3] = (byte)(ids[i] >> 16);
            data[i * 3 + 1] = (byte)(ids[i] >> 8);
            data[i * 3 + 2] = (byte)ids[i];
        }
        return data;
    }

    [Fact]
    public void CombinationsMoveAndOrderWithTheirIndexFollowing()
    {
        ItemPMT ipmt = Tables.NewItemPMT("Monomate", "Saber");
        WeaponGroup sabers = new WeaponGroup(ipmt) { Index = 0x000100 };
        sabers.Set(WeaponRecord(1, 0, 0));
        ipmt.WeaponVM.Group.Add(sabers);
        CombinationVM vm = new CombinationVM(ipmt);
        // Only the saber group is added, so 0x000100 names Saber while the tool ID 0x030000 finds
        // no group and shows as unknown.
        vm.Set(Combination(0x030000, 0x000100, 0x000101)
            .Concat(Combination(0x030000, 0x000100, 0x000100))
            .Concat(Combination(0x000100, 0x000100, 0x000100)).ToArray());
        CombinationPMT first = vm.List[0], second = vm.List[1], third = vm.List[2];
        Assert.Equal("Saber", first.EquipItemString);
        Assert.Equal("unknown", first.UseItemString);

        vm.SelectedRow = first;
        Assert.False(vm.CMoveUp.CanExecute(null));
        Assert.True(vm.CMoveDown.CanExecute(null));

        vm.SelectedRow = third;
        // Moving the third row up swaps it with the second and renumbers every Index; the
        // selection stays on the moved row.
        vm.CMoveUp.Execute(null);
        Assert.Equal(new[] { first, third, second }, vm.List);
        Assert.Equal(new[] { 0, 1, 2 }, vm.List.Select(r => r.Index));
        Assert.True(vm.CMoveDown.CanExecute(null));

        // Moving it back down puts it last, where MoveDown is no longer allowed.
        vm.CMoveDown.Execute(null);
        Assert.Equal(new[] { first, second, third }, vm.List);
        Assert.False(vm.CMoveDown.CanExecute(null));

        // Order puts the row using 0x000100 first, then the two using 0x030000 with result
        // 0x000100 before 0x000101; the selected row is now first, so MoveUp is off.
        vm.COrder.Execute(null);
        Assert.Equal(new[] { third, second, first }, vm.List);
        Assert.Equal(new[] { 0, 1, 2 }, vm.List.Select(r => r.Index));
        Assert.False(vm.CMoveUp.CanExecute(null));
        Assert.True(vm.CMoveDown.CanExecute(null));
        Assert.Equal(Combination(0x000100, 0x000100, 0x000100).Concat(Combination(0x030000, 0x000100, 0x000100)).Concat(Combination(0x030000, 0x000100, 0x000101)), vm.Get());

        // Loading again replaces the rows.
        byte[] ordered = vm.Get();
        vm.Set(ordered);
        Assert.Equal(ordered, vm.Get());
    }

    [Fact]
    public void PHPItemListNamesEveryItemAndTechnique()
    {
        // The apostrophes in the name check that the PHP list writes them as &#39; inside its
        // single quotes.
        ItemPMT ipmt = Tables.NewItemPMT("Monomate", "Saber's 'Edge'", "Frame");
        WeaponGroup sabers = new WeaponGroup(ipmt) { Index = 0x000100 };
        sabers.Set(WeaponRecord(1, 0, 0));
        ipmt.WeaponVM.Group.Add(sabers);
        // Animation 3 for the first weapon group appears as the second value of the saber's PHP
        // entry.
        byte[] animations = new byte[AttackAnimationVM.PMTCount];
        animations[0] = 3;
        ipmt.AttackAnimationVM.Set(animations);
        byte[] frame = new byte[ArmorPMT.Size];
        BitConverter.GetBytes(2).CopyTo(frame, 0);
        ipmt.ArmorVM.Group[0].Set(frame);
        ToolGroup mates = new ToolGroup(ipmt) { Index = 0x030000 };
        mates.Set(new byte[ToolPMT.Size]);
        ipmt.ToolVM.Group.Add(mates);
        ipmt.ToolVM.Group.Add(new ToolGroup(ipmt) { Index = 0x030100 });
        string file = Path.GetTempFileName();

        try
        {
            ipmt.GeneratePHPItemList(file);
            string[] lines = File.ReadAllLines(file);

            Assert.Equal("<?php", lines[0]);
            Assert.Contains("0x000100 => array('Saber&#39;s &#39;Edge&#39;', 3),", lines);
            Assert.Contains("0x010100 => array('Frame', 0),", lines);
            Assert.Contains("0x030000 => array('Monomate', 0),", lines);
            // The list names 0x030100 through 0x030112 by the 19 techniques, from Foie to Megid.
            Assert.Contains("0x030100 => array('Foie', 0),", lines);
            Assert.Contains("0x030112 => array('Megid', 0),", lines);
            Assert.Equal(");", lines[lines.Length - 2]);
        }
        finally
        {
            // In finally, so the temporary file is removed even when an assertion fails.
            File.Delete(file);
        }
    }
}
