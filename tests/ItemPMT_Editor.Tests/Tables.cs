using System.Runtime.CompilerServices;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel;
using ItemPMT_Editor.ViewModel.Armor;
using ItemPMT_Editor.ViewModel.Attack_Animation;
using ItemPMT_Editor.ViewModel.Mag;
using ItemPMT_Editor.ViewModel.Tool;
using ItemPMT_Editor.ViewModel.Unit;
using ItemPMT_Editor.ViewModel.Unwrap;
using ItemPMT_Editor.ViewModel.Weapon;

/// <summary>
/// An ItemPMT with the tables that name items. Its constructor also builds the photon colour
/// table, whose WPF colour type doesn't load on this machine, so the tables are set here as the
/// constructor sets them.
/// </summary>
internal static class Tables
{
    public static ItemPMT NewItemPMT(params string[] itemNames)
    {
        ItemPMT ipmt = (ItemPMT)RuntimeHelpers.GetUninitializedObject(typeof(ItemPMT));
        ipmt.pso = new PSOData();
        ipmt.pso.Unitxt[1].AddRange(itemNames);
        ipmt.WeaponVM = new WeaponVM(ipmt);
        ipmt.ArmorVM = new ArmorVM(ipmt);
        ipmt.UnitVM = new UnitVM(ipmt);
        ipmt.MagVM = new MagVM(ipmt);
        ipmt.ToolVM = new ToolVM(ipmt);
        ipmt.AttackAnimationVM = new AttackAnimationVM(ipmt);
        ipmt.UnwrapVM = new UnwrapVM(ipmt);
        return ipmt;
    }
}
