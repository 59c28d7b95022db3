/*
 * Checks the Field class with csUnit tests. The tests read Field's private _area, _road and
 * _center fields through reflection, both after construction and after SetArea, SetRoad and
 * SetCenter calls. They also check what Has3Elements returns for several mixes of roads, areas and
 * center, and how Rotate moves road and area flags between indices. Each test builds its own
 * Field, so the tests share no state and can run in any order. The expectations treat _area as
 * having five slots (0 to 4) and _road as having four.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using csUnit;

namespace Tungrorum
{
    [TestFixture]
    public class UnitTestsField
    {
        #region Constructor - Tests

        [Test]
        public void TestMakeField()
        {
            Field f = new Field();
            // Reflection reaches the private fields by name with NonPublic | Instance. Renaming
            // _area, _road or _center in Field makes GetField return null, and the GetValue calls
            // below then throw.
            FieldInfo ai = typeof(Field).GetField("_area", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ri = typeof(Field).GetField("_road", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ci = typeof(Field).GetField("_center", BindingFlags.NonPublic | BindingFlags.Instance);
            // Indices 0 to 3 exist in both arrays; the fifth slot of _area is checked on its own
            // after the loop.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equals(((bool[])ai.GetValue(f))[i], false);
                Assert.Equals(((bool[])ri.GetValue(f))[i], false);
            }
            Assert.Equals(((bool[])ai.GetValue(f))[4], false);
            Assert.Equals((bool)ci.GetValue(f), false);
        }

        [Test]
        public void TestMakeField2()
        {
            Field f = new Field();
            FieldInfo ai = typeof(Field).GetField("_area", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ri = typeof(Field).GetField("_road", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ci = typeof(Field).GetField("_center", BindingFlags.NonPublic | BindingFlags.Instance);

            // Setting areas must leave roads and center untouched, so only slots 0 and 1 of _area
            // turn true.
            f.SetArea(0);
            f.SetArea(1);
            Assert.Equals(((bool[])ai.GetValue(f))[0], true);
            Assert.Equals(((bool[])ai.GetValue(f))[1], true);
            Assert.Equals(((bool[])ai.GetValue(f))[2], false);
            Assert.Equals(((bool[])ai.GetValue(f))[3], false);
            Assert.Equals(((bool[])ai.GetValue(f))[4], false);
            Assert.Equals(((bool[])ri.GetValue(f))[0], false);
            Assert.Equals(((bool[])ri.GetValue(f))[1], false);
            Assert.Equals(((bool[])ri.GetValue(f))[2], false);
            Assert.Equals(((bool[])ri.GetValue(f))[3], false);
            Assert.Equals((bool)ci.GetValue(f), false);

            // Roads 0 and 2 are added on top of the areas, and the asserts confirm that the areas
            // from the earlier step stay set.
            f.SetRoad(0);
            f.SetRoad(2);
            Assert.Equals(((bool[])ai.GetValue(f))[0], true);
            Assert.Equals(((bool[])ai.GetValue(f))[1], true);
            Assert.Equals(((bool[])ai.GetValue(f))[2], false);
            Assert.Equals(((bool[])ai.GetValue(f))[3], false);
            Assert.Equals(((bool[])ai.GetValue(f))[4], false);
            Assert.Equals(((bool[])ri.GetValue(f))[0], true);
            Assert.Equals(((bool[])ri.GetValue(f))[1], false);
            Assert.Equals(((bool[])ri.GetValue(f))[2], true);
            Assert.Equals(((bool[])ri.GetValue(f))[3], false);
            Assert.Equals((bool)ci.GetValue(f), false);

            // Setting slots 0 and 1 a second time is expected to keep them true rather than toggle
            // them. After this block every flag in all three fields is true.
            f.SetArea(0);
            f.SetArea(1);
            f.SetArea(2);
            f.SetArea(3);
            f.SetArea(4);
            f.SetRoad(0);
            f.SetRoad(1);
            f.SetRoad(2);
            f.SetRoad(3);
            f.SetCenter();
            Assert.Equals(((bool[])ai.GetValue(f))[0], true);
            Assert.Equals(((bool[])ai.GetValue(f))[1], true);
            Assert.Equals(((bool[])ai.GetValue(f))[2], true);
            Assert.Equals(((bool[])ai.GetValue(f))[3], true);
            Assert.Equals(((bool[])ai.GetValue(f))[4], true);
            Assert.Equals(((bool[])ri.GetValue(f))[0], true);
            Assert.Equals(((bool[])ri.GetValue(f))[1], true);
            Assert.Equals(((bool[])ri.GetValue(f))[2], true);
            Assert.Equals(((bool[])ri.GetValue(f))[3], true);
            Assert.Equals((bool)ci.GetValue(f), true);
        }

        #endregion

        #region Has3Elements - Tests

        [Test]
        public void TestHas3Elements()
        {
            Field f = new Field();
            FieldInfo ai = typeof(Field).GetField("_area", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ri = typeof(Field).GetField("_road", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ci = typeof(Field).GetField("_center", BindingFlags.NonPublic | BindingFlags.Instance);
            // A fresh field is expected to report false, and so is one with only all four roads
            // set.
            Assert.Equals(f.Has3Elements(), false);
            f.SetRoad(0);
            f.SetRoad(1);
            f.SetRoad(2);
            f.SetRoad(3);
            Assert.Equals(f.Has3Elements(), false);
        }
        [Test]
        public void TestHas3Elements2()
        {
            Field f = new Field();
            Assert.Equals(f.Has3Elements(), false);
            f.SetArea(0);
            f.SetArea(1);
            f.SetArea(2);
            f.SetArea(3);
            // Four areas alone, with no roads or center, are also expected to give false.
            Assert.Equals(f.Has3Elements(), false);
        }
        [Test]
        public void TestHas3Elements3()
        {
            Field f = new Field();
            Assert.Equals(f.Has3Elements(), false);
            f.SetArea(0);
            f.SetArea(1);
            f.SetRoad(2);
            f.SetRoad(3);
            // Two areas plus two roads is expected to give true.
            Assert.Equals(f.Has3Elements(), true);
        }

        [Test]
        public void TestHas3Elements4()
        {
            Field f = new Field();
            Assert.Equals(f.Has3Elements(), false);
            f.SetArea(0);
            f.SetArea(1);
            // Adding the fifth area slot to that mix keeps the result true.
            f.SetArea(4);
            f.SetRoad(2);
            f.SetRoad(3);
            Assert.Equals(f.Has3Elements(), true);
        }

        [Test]
        public void TestHas3Elements5()
        {
            Field f = new Field();
            Assert.Equals(f.Has3Elements(), false);
            f.SetRoad(2);
            f.SetRoad(3);
            // Two roads plus the center, with no area set, is also expected to give true.
            f.SetCenter();
            Assert.Equals(f.Has3Elements(), true);
        }

        #endregion
        #region Rotate - Tests

        [Test]
        public void TestRotation()
        {
            Field f = new Field();
            f.SetCenter();
            f.SetRoad(0);
            f.SetRoad(3);
            f.SetArea(1);
            f.SetArea(2);
            //4 turnen
            f.Rotate();
            Assert.Equals(f.IsCenter(), true);
            Assert.Equals(f.IsArea(2), true);
            Assert.Equals(f.IsArea(3), true);
            Assert.Equals(f.IsRoad(1), true);
            Assert.Equals(f.IsRoad(0), true);
            Assert.Equals(f.IsArea(1), false);
            Assert.Equals(f.IsArea(0), false);
            Assert.Equals(f.IsRoad(2), false);
            Assert.Equals(f.IsRoad(3), false);

            // On the second turn, roads 1 and 0 move to 2 and 1, and areas 2 and 3 move to 3 and
            // 0.
            f.Rotate();
            Assert.Equals(f.IsCenter(), true);
            Assert.Equals(f.IsArea(3), true);
            Assert.Equals(f.IsArea(0), true);
            Assert.Equals(f.IsRoad(2), true);
            Assert.Equals(f.IsRoad(1), true);
            Assert.Equals(f.IsArea(2), false);
            Assert.Equals(f.IsArea(1), false);
            Assert.Equals(f.IsRoad(3), false);
            Assert.Equals(f.IsRoad(0), false);

            // On the third turn, roads move to 3 and 2, and areas move to 0 and 1.
            f.Rotate();
            Assert.Equals(f.IsCenter(), true);
            Assert.Equals(f.IsArea(0), true);
            Assert.Equals(f.IsArea(1), true);
            Assert.Equals(f.IsRoad(3), true);
            Assert.Equals(f.IsRoad(2), true);
            Assert.Equals(f.IsArea(3), false);
            Assert.Equals(f.IsArea(2), false);
            Assert.Equals(f.IsRoad(0), false);
            Assert.Equals(f.IsRoad(1), false);

            // The fourth turn brings every flag back to where it was before the first Rotate, so
            // four rotations are expected to leave the field unchanged.
            f.Rotate();
            Assert.Equals(f.IsCenter(), true);
            Assert.Equals(f.IsArea(1), true);
            Assert.Equals(f.IsArea(2), true);
            Assert.Equals(f.IsRoad(0), true);
            Assert.Equals(f.IsRoad(3), true);
            Assert.Equals(f.IsArea(0), false);
            Assert.Equals(f.IsArea(3), false);
            Assert.Equals(f.IsRoad(1), false);
            Assert.Equals(f.IsRoad(2), false);
        }

        [Test]
        public void Testfalsefield()
        {
            Field f = new Field();
            // Rotating an empty field must not set any flag, so everything stays false, including
            // the center.
            f.Rotate();
            Assert.Equals(f.IsCenter(), false);
            Assert.Equals(f.IsArea(2), false);
            Assert.Equals(f.IsArea(3), false);
            Assert.Equals(f.IsRoad(1), false);
            Assert.Equals(f.IsRoad(0), false);
            Assert.Equals(f.IsArea(1), false);
            Assert.Equals(f.IsArea(0), false);
            Assert.Equals(f.IsRoad(2), false);
            Assert.Equals(f.IsRoad(3), false);


        }

        #endregion
    }



}
