/*
 * Checks the state FrmMain's constructor builds, without showing the form, by reading its fields
 * through reflection. It asserts that every component field is created and placed, the tab pages'
 * order and contents, which handler methods the designer wired to chosen events, and a few grid
 * and combo box settings. Handlers finds wired methods by reading Component's non-public Events
 * list with the static key object that some control type in the hierarchy declares for the event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CUSTOMER;
using Xunit;

namespace CustomerDesktop.Tests
{
    public class FrmMainTests
    {
        /// <summary>
        /// Only non-public instance fields are searched; an unknown name makes GetField return null
        /// and the call fail with NullReferenceException.
        /// </summary>
        static object Field(object form, string name) => form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// The handlers a control's event calls, by the names of their methods.
        /// </summary>
        static string[] Handlers(Component control, string eventName)
        {
            var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
            // From the control's own type up through its base types, the first type that declares
            // a static key named either way supplies it; an event with no handlers gives an empty
            // array.
            for (var type = control.GetType(); type != null; type = type.BaseType)
            {
                var key = type.GetField(eventName + "Event", BindingFlags.Static | BindingFlags.NonPublic) ?? type.GetField("Event" + eventName, BindingFlags.Static | BindingFlags.NonPublic);
                if (key != null)
                    return events[key.GetValue(null)]?.GetInvocationList().Select(d => d.Method.Name).ToArray() ?? new string[0];
            }
            // No key on any type throws, so a mistyped event name fails the test instead of
            // passing as "no handlers".
            throw new ArgumentException("no event " + eventName + " on " + control.GetType());
        }

        [Fact]
        public void EveryDeclaredControlIsCreatedPlacedAndWired()
        {
            using (var form = new FrmMain())
            {
                // Only fields FrmMain itself declares that hold components, leaving out the
                // designer's "components" container.
                var controls = typeof(FrmMain).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.DeclaringType == typeof(FrmMain) && typeof(IComponent).IsAssignableFrom(f.FieldType) && f.Name != "components").ToList();
                // A lower bound, not an exact count.
                Assert.True(controls.Count >= 400);
                Assert.All(controls, f => Assert.NotNull(f.GetValue(form)));

                var tabs = (TabControl)Field(form, "tabControl1");
                // The expected order follows the pages as added to the control, which puts
                // tabPage7 before tabPage6.
                Assert.Equal(new[] { "tabPage1", "tabPage2", "tabPage3", "tabPage4", "tabPage5", "tabPage7", "tabPage6", "tabPage8" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Name));
                // Contains also looks in nested controls, while cmdOrder and dataGridView1 must
                // sit directly on their pages.
                Assert.True(tabs.TabPages[2].Contains((Control)Field(form, "cmdLogin")));
                Assert.Same(tabs.TabPages[0], ((Control)Field(form, "cmdOrder")).Parent);
                Assert.Same(tabs.TabPages[1], ((Control)Field(form, "dataGridView1")).Parent);
                // Names are selected so a failure lists which controls were left without a parent.
                Assert.Empty(controls.Where(f => typeof(Control).IsAssignableFrom(f.FieldType) && f.Name != "tabControl1" && ((Control)f.GetValue(form)).Parent == null).Select(f => f.Name));

                // Each array holds method names in invocation order, so a one-name array also
                // shows the handler is wired only once.
                Assert.Equal(new[] { "cmdLogin_Click" }, Handlers((Component)Field(form, "cmdLogin"), "Click"));
                Assert.Equal(new[] { "t_dong_KeyPress" }, Handlers((Component)Field(form, "t_dong"), "KeyPress"));
                Assert.Equal(new[] { "dataGridView1_CellClick" }, Handlers((Component)Field(form, "dataGridView1"), "CellClick"));
                Assert.Equal(new[] { "s_month5_SelectedIndexChanged" }, Handlers((Component)Field(form, "s_month5"), "SelectedIndexChanged"));
                Assert.Equal(new[] { "cmdNew_Click" }, Handlers((Component)Field(form, "cmdNew"), "Click"));

                Assert.Equal(45, ((DataGridView)Field(form, "dataGridView1")).Columns.Count);
                // Columns are zero-based, so index 3 is the fourth column.
                Assert.Equal("F_SIGN1", ((DataGridView)Field(form, "dataGridView1")).Columns[3].Name);
                Assert.Equal(12, ((ComboBox)Field(form, "s_month5")).Items.Count);
                Assert.Equal("0", ((ComboBox)Field(form, "t_cnt")).Text);
            }
        }
    }
}
