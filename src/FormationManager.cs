/*
 * Maps a formation index and a unit index to a fixed world-space Vector3 by looking it up in a
 * hard-coded table; the only arithmetic is two offsets in formation 3. The one static method
 * switches on the formation index, then picks one of five points by unit index, so every call with
 * a unit index from 0 to 4 returns one of a fixed set of points. The static fields fixedZ and
 * yFixer are shared by all rows and read on every call, so assigning them from elsewhere changes
 * every position returned afterwards. No instance state is involved and no call order is required.
 * Every X in the table lies between -16.5 and -0.97, and every Y between -7.7 and 7.2.
 */
using UnityEngine;

/// <summary>
/// All members are static, so callers reach them through the type name; the class has no instance
/// fields, so attaching it to a GameObject adds no per-object data.
/// </summary>
public class FormationManager :MonoBehaviour
{
    public static int formations = 5;
    /// <summary>
    /// The Z given to every point the table returns. It is read at call time rather than copied
    /// into the table, so changing it at runtime moves all later results along Z. When the unit
    /// index is outside 0 to 4 the result keeps Z = 0 instead, because the zero vector is never
    /// overwritten.
    /// </summary>
    public static float fixedZ = - 0.5f;
    /// <summary>
    /// A Y offset read only by formation 3. It is the Y of unit 0 there, and it is added to the
    /// base Y of units 3 and 4: -2 + -0.75 = -2.75 and -5.5 + -0.75 = -6.25. Many other rows write
    /// -0.75 as a literal; those values equal this default but do not follow a change to the field.
    /// </summary>
    public static float yFixer = -0.75f;

   
    /// <summary>
    /// Returns the slot for one unit in one formation. _formationIndex selects a row: values 0 to
    /// 23 match explicit cases, and any other value, negative or above 23, takes the default row,
    /// which holds the same five points as row 0. _UnitIndex selects one of five points, 0 to 4;
    /// any other value matches no test and yields Vector3.zero. Vector3 is a struct, so each caller
    /// receives its own copy and can change it without affecting the table.
    /// </summary>
    public static Vector3 getPositionInFormation(int _formationIndex, int _UnitIndex)
    {

        // Starts at (0, 0, 0) and is returned unchanged when no unit test below matches. For
        // example, getPositionInFormation(2, 5) gives (0, 0, 0), not a point on the fixedZ plane.
        Vector3 posInFormation = Vector3.zero;

        // Each case holds five separate if statements rather than an else-if chain. Because the
        // unit index can equal at most one of 0 to 4, at most one assignment runs, so the order of
        // the tests does not matter. Each case ends with break because C# does not allow falling
        // through to the next case.
        switch (_formationIndex)
        {
            // Row 0 holds the same five points as the default row, so unknown formation indices
            // fall back to this layout. For example, (0, 3) returns (-4.45, -0.13, -0.5) with the
            // default fixedZ.
            case 0: // front
                {
                    
                    if (_UnitIndex == 0)
                    {//donji
                       
                        posInFormation = new Vector3(-12.4f, -5.11f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {//sredina 1
                       
                        posInFormation = new Vector3(-10.09f, 0.12f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {//gornji
                      
                        posInFormation = new Vector3(-7.41f, 5.15f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {//sredina 2
                      
                        posInFormation = new Vector3(-4.45f, -0.13f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {//front
                        
                        posInFormation = new Vector3(-1.61f, -5.12f, fixedZ);
                    }


                    break;
                }
            // Units 1 and 4 share X = -2.8, and units 2 and 3 share X = -8, so each pair forms a
            // vertical column that differs only in Y.
            case 1:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-14.31f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-2.8f, 2.14f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-8f, 4.75f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-8f, -6.4f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.8f, -3.64f, fixedZ);
                    }


                    break;
                }

            // Units 0, 3 and 4 sit on the line Y = -0.849 at X -15.35, -11.26 and -2.5. This row
            // writes its own literal rather than reading yFixer.
            case 2:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15.35f, - 0.849f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-7.03f, 4.2f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-7.03f, -6.5f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-11.26f, -0.849f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.5f, -0.849f, fixedZ);
                    }

                    break;
                }

            // Units 1 to 4 share X = -7.5 and step down in Y: 4.75, 1.25, then -2.75 and -6.25
            // once the offset is added. A change to yFixer therefore moves units 0, 3 and 4 but
            // leaves units 1 and 2 where they are.
            case 3:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16.21f, yFixer, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-7.5f, 4.75f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-7.5f, 1.25f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-7.5f, -2f + yFixer, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-7.5f, -5.5f + yFixer, fixedZ);
                    }

                    break;
                }

            // Points come in pairs that share X: units 1 and 2 at -11.48, and units 3 and 4 at
            // -7.46. Unit 0 stands alone at the smallest X, -14.81, on Y = yFixer.
            case 4:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-14.81f, yFixer, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-11.48f, 3.75f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-11.48f, -4.62f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-7.46f, 6.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-7.46f, -7.5f, fixedZ);
                    }

                    break;
                }

            // Units 0, 3 and 4 lie on Y = -0.75, while units 1 and 2 share X = -10, one above and
            // one below that line at Y 2.8 and -4.43.
            case 5:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-10f, 2.8f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-10f, -4.43f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-6.51f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.49f, -0.75f, fixedZ);
                    }

                    break;
                }

            // Units 1, 2 and 3 all use X = -8.62, forming a column at Y 5.5, -0.75 and -7. Units 0
            // and 4 sit on Y = -0.75, one on each side of that column.
            case 6:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-8.62f, 5.5f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-8.62f, -7f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-8.62f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-3.02f, -0.75f, fixedZ);
                    }

                    break;
                }

            // Row 11 repeats these five points exactly, and row 8 shares units 0 and 1. Editing
            // one of these rows does not update the others.
            case 7:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-12.62f, -7.01f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-12.22f, 5.01f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-3.01f, -7.01f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-7.21f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-3.02f, 5.01f, fixedZ);
                    }

                    break;
                }

            // Differs from row 7 only in units 2 to 4. Unit 2 moves from X -3.01 to -6.65, unit 3
            // moves from (-7.21, -0.75) to (-3.02, 0.33), and unit 4 moves from X -3.02 to -6.65.
            case 8:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-12.62f, -7.01f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-12.22f, 5.01f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-6.65f, -7.01f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-3.02f, 0.33f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-6.65f, 5.01f, fixedZ);
                    }

                    break;
                }

            // A diagonal line from (-15, 7.2) to (-0.97, -4.73). From unit 0 to unit 4, X rises by
            // 3.19 to 3.68 per step while Y falls by 2.87 to 3.15.
            case 9:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, 7.2f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-11.32f, 4.05f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-7.69f, 1.15f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-4.5f, -1.72f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-0.97f, -4.73f, fixedZ);
                    }

                    break;
                }

            // Units 0, 1 and 4 lie on Y = -0.75 at X -15, -10 and -4.5. Units 2 and 3 share X =
            // -4.5 with unit 4, at Y -7.7 and 5.7.
            case 10:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, - 0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-10f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-4.5f, -7.7f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-4.5f, 5.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-4.5f, -0.75f  , fixedZ);
                    }

                    break;
                }

            // Identical to row 7, point for point.
            case 11:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-12.62f, -7.01f , fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-12.22f, 5.01f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-3.01f, -7.01f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-7.21f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-3.02f, 5.01f, fixedZ);
                    }

                    break;
                }

            // Units 1, 2 and 3 form a column at X = -10 with Y -0.75, -5.75 and 3.87. Units 0 and
            // 4 sit on Y = -0.75 at either end.
            case 12:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-10f,- 0.75f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-10f,- 5.75f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-10f, 3.87f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-3.08f, -0.75f  , fixedZ);
                    }

                    break;
                }


            // Units 1 and 3 mirror each other at Y -3.49 and 3.49 on X = -11.09. Unit 2 shares
            // unit 1's Y of -3.49, further along at X -6.54.
            case 13:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15f, - 0.75f  , fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-11.09f, -3.49f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-6.54f, -3.49f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-11.09f, 3.49f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.19f, -6.32f , fixedZ);
                    }

                    break;
                }

            // Units 0 and 1 share X = -13.29, and units 3 and 4 share X = -2.93. Unit 2 lies
            // between them on Y = -0.75, the same Y as units 0 and 3.
            case 14:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-13.29f, - 0.75f , fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-13.29f, 4.25f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-7.7f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-2.93f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.93f,- 6.42f, fixedZ);
                    }

                    break;
                }

            // Units 0, 3 and 4 use Y = -0.9 here, where most other rows use -0.75 for their centre
            // line.
            case 15:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-14.6f, -0.9f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-5.26f, 1.69f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-11.64f, -3.2f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-8.17f, -0.9f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.35f, -0.9f, fixedZ);
                    }

                    break;
                }


            // Units 0, 2 and 3 lie on Y = -0.75. Unit 1 sits directly above unit 2 at the same X
            // of -13.2.
            case 16:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-13.2f, 4.25f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-13.2f, -0.75f , fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-7.04f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-1.68f, -5.04f , fixedZ);
                    }

                    break;
                }


            // Units 0 and 1 share X = -15.76, one on each side of Y = -0.75. Units 2 to 4 follow
            // along that line at X -10.87, -6.96 and -2.87.
            case 17:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-15.76f, - 3.31f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-15.76f, 2.04f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-10.87f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-6.96f, -0.75f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-2.87f, -0.75f, fixedZ);
                    }

                    break;
                }


            // Units 0 to 3 form one column at X = -16.5, spaced 2.7 apart: -4.83 + 2.7 = -2.13,
            // then 0.57, then 3.27. Unit 4 stands alone at (-8, -0.7).
            case 18:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16.5f, -4.83f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-16.5f,- 2.13f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-16.5f, 0.57f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-16.5f,  3.27f  , fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-8f, -0.7f  , fixedZ);
                    }

                    break;
                }

            // Row 20 matches this row except for unit 4, whose Y is -4.57 here and 3.33 there. The
            // two rows therefore place that unit on opposite sides of Y = -0.7.
            case 19:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, - 0.7f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-12.31f, 3.33f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-12.31f, -4.57f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-10.92f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-5f, -4.57f, fixedZ);
                    }

                    break;
                }

            // Unit 4 takes the same Y as unit 1, 3.33, which puts the two on one horizontal line.
            case 20:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, - 0.7f  , fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-12.31f, 3.33f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-12.31f, -4.57f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-10.92f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-5f, 3.33f, fixedZ);
                    }

                    break;
                }

            // Units 2, 3 and 4 form a column at X = -12.43, using the same Y values -4.57, -0.7
            // and 3.33 that rows 19, 20, 22 and 23 also use. Units 0 and 1 share X = -16.
            case 21:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, 0.81f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-16f, -2.56f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-12.43f, -4.57f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-12.43f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-12.43f, 3.33f, fixedZ);
                    }

                    break;
                }

            // Units 0 to 2 form a column at X = -16. Units 3 and 4 form a second column at X =
            // -12.43, with Y -2.7 and 1.4 falling between the first column's values.
            case 22:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, - 4.57f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-16f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-16f, 3.33f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-12.43f, -2.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-12.43f, 1.4f, fixedZ);
                    }

                    break;
                }

            // Shares units 0 to 2 with row 22. Units 3 and 4 instead lie on Y = -0.7 at X -10.9
            // and -5.5.
            case 23:
                {


                    if (_UnitIndex == 0)
                    {
                        posInFormation = new Vector3(-16f, - 4.57f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {
                        posInFormation = new Vector3(-16f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {
                        posInFormation = new Vector3(-16f, 3.33f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {
                        posInFormation = new Vector3(-10.9f, -0.7f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {
                        posInFormation = new Vector3(-5.5f, -0.7f, fixedZ);
                    }

                    break;
                }

            // Reached for any formation index other than 0 to 23, including negative ones. The
            // points copy row 0, so a change to row 0 must be repeated here to keep the two rows
            // equal.
            default:
                {
                    //average
                    if (_UnitIndex == 0)
                    {//donji

                        posInFormation = new Vector3(-12.4f, -5.11f, fixedZ);
                    }
                    if (_UnitIndex == 1)
                    {//sredina 1

                        posInFormation = new Vector3(-10.09f, 0.12f, fixedZ);
                    }
                    if (_UnitIndex == 2)
                    {//gornji

                        posInFormation = new Vector3(-7.41f, 5.15f, fixedZ);
                    }
                    if (_UnitIndex == 3)
                    {//sredina 2

                        posInFormation = new Vector3(-4.45f, -0.13f, fixedZ);
                    }
                    if (_UnitIndex == 4)
                    {//front

                        posInFormation = new Vector3(-1.61f, -5.12f, fixedZ);
                    }

                    break;


                }
        



        }






        // Returns the chosen point, or the zero vector when _UnitIndex was outside 0 to 4,
        // whatever the formation index.
        return posInFormation;

    }










}
