using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ItemPMT_Editor.ViewModel;
using Xunit;

public class TabTests
{
    /// <summary>
    /// MainVM's constructor takes the WPF window, which doesn't load on this machine, so the tab
    /// command's method is called as CTab calls it.
    /// </summary>
    private static void Tab(MainVM vm, int parameter)
    {
        typeof(MainVM).GetMethod("FTab", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { parameter });
    }

    private static int[] Shown(MainVM vm)
    {
        return Enumerable.Range(0, vm.Tab.Count).Where(i => vm.Tab[i] != 0).ToArray();
    }

    [Fact]
    public void TabChoicesShowTheirTabsAndMoveTheSelectionOffHiddenOnes()
    {
        MainVM vm = (MainVM)RuntimeHelpers.GetUninitializedObject(typeof(MainVM));
        vm.Tab = new ObservableCollection<byte>(Enumerable.Repeat((byte)1, 21));
        vm.SelectedTab = 6;

        Tab(vm, -2);
        Assert.Equal(new[] { 6 }, Shown(vm));
        Assert.Equal(6, vm.SelectedTab);

        // The preset hides tab 6, so the selection goes back to the nearest shown tab before it.
        Tab(vm, -3);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 16, 19, 20 }, Shown(vm));
        Assert.Equal(4, vm.SelectedTab);

        Tab(vm, -1);
        Assert.Equal(21, Shown(vm).Length);
        Assert.Equal(4, vm.SelectedTab);

        // With none shown before it, the selection goes forward to the next shown tab.
        vm.SelectedTab = 0;
        Tab(vm, -2);
        vm.Tab[0] = 0;
        vm.Tab[7] = 1;
        Tab(vm, 5);
        Assert.Equal(7, vm.SelectedTab);
    }
}
