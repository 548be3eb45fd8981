/*
 * Saves and restores which image each of three tiers (tang1, tang2, tang3) shows at six stages
 * named Man. SetMan1 to SetMan6 read the UseImageControl.id of each tier's matching man object
 * into static fields. Every BanhStatus instance shares these fields, and they last as long as the
 * program. On its first Update an instance replays ShowManN for each stage below Man, handing the
 * stored ids back to each tier's UseSubGameobject.
 */
using UnityEngine;

public class BanhStatus : MonoBehaviour 
{

    public GameObject tang1;
    public GameObject tang2;
    public GameObject tang3;

    /// <summary>
    /// Stage count for this instance: stages 1 to Man-1 are restored, so ShowMan6 needs Man of at
    /// least 7.
    /// </summary>
    public int Man;
    /// <summary>
    /// One-shot flag: it is set at the end of the first Update, so the restore runs once per
    /// instance.
    /// </summary>
    private bool check;

    /// <summary>
    /// Naming is man plus stage plus tier index: 0 for tang1, 1 for tang2, 2 for tang3. Each stays
    /// 0 until its SetMan call stores an id.
    /// </summary>
    private static int man10;
    private static int man11;
    private static int man12;

    private static int man20;
    private static int man21;
    private static int man22;

    private static int man30;
    private static int man31;
    private static int man32;

    private static int man40;
    private static int man41;
    private static int man42;

    private static int man50;
    private static int man51;
    private static int man52;

    private static int man60;
    private static int man61;
    private static int man62;

	private void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
	    // check is still false throughout the first frame, so only Man decides. Example with
	    // Man=4: ShowMan1, ShowMan2 and ShowMan3 run; ShowMan4 to ShowMan6 do not.
	    if(Man>1&&!check)
	    {
	        ShowMan1();
	    }
        if (Man > 2 && !check)
        {
            ShowMan2();
        }
        if (Man > 3 && !check)
        {
            ShowMan3();
        }
        if (Man > 4 && !check)
        {
            ShowMan4();
        }
        if (Man > 5 && !check)
        {
            ShowMan5();
        }
        if (Man > 6 && !check)
        {
            ShowMan6();
        }
        // Set unconditionally, so later frames do nothing even if Man changes.
        check = true;

	}

    /// <summary>
    /// Each tier must have a UseSubGameobject; it receives the stored id for its own slot in stage
    /// 1.
    /// </summary>
    public void ShowMan1()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan1(man10);
        tang2.GetComponent<UseSubGameobject>().ShowMan1(man11);
        tang3.GetComponent<UseSubGameobject>().ShowMan1(man12);
    }
    public void ShowMan2()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan2(man20);
        tang2.GetComponent<UseSubGameobject>().ShowMan2(man21);
        tang3.GetComponent<UseSubGameobject>().ShowMan2(man22);
    }
    public void ShowMan3()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan3(man30);
        tang2.GetComponent<UseSubGameobject>().ShowMan3(man31);
        tang3.GetComponent<UseSubGameobject>().ShowMan3(man32);
    }
    public void ShowMan4()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan4(man40);
        tang2.GetComponent<UseSubGameobject>().ShowMan4(man41);
        tang3.GetComponent<UseSubGameobject>().ShowMan4(man42);
    }
    public void ShowMan5()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan5(man50);
        tang2.GetComponent<UseSubGameobject>().ShowMan5(man51);
        tang3.GetComponent<UseSubGameobject>().ShowMan5(man52);
    }
    public void ShowMan6()
    {
        tang1.GetComponent<UseSubGameobject>().ShowMan6(man60);
        tang2.GetComponent<UseSubGameobject>().ShowMan6(man61);
        tang3.GetComponent<UseSubGameobject>().ShowMan6(man62);
    }


    /// <summary>
    /// Run before another instance's first Update so that instance's ShowMan1 restores these ids;
    /// otherwise it passes 0.
    /// </summary>
    public void SetMan1()
    {
        // Each read goes through the tier's man1 object and its UseImageControl.id; the stages
        // below differ only in which manN object they read.
        man10 = tang1.GetComponent<UseSubGameobject>().man1.GetComponent<UseImageControl>().id;
        man11 = tang2.GetComponent<UseSubGameobject>().man1.GetComponent<UseImageControl>().id;
        man12 = tang3.GetComponent<UseSubGameobject>().man1.GetComponent<UseImageControl>().id;
    }
    public void SetMan2()
    {
        man20 = tang1.GetComponent<UseSubGameobject>().man2.GetComponent<UseImageControl>().id;
        man21 = tang2.GetComponent<UseSubGameobject>().man2.GetComponent<UseImageControl>().id;
        man22 = tang3.GetComponent<UseSubGameobject>().man2.GetComponent<UseImageControl>().id;
    }
    public void SetMan3()
    {
        man30 = tang1.GetComponent<UseSubGameobject>().man3.GetComponent<UseImageControl>().id;
        man31 = tang2.GetComponent<UseSubGameobject>().man3.GetComponent<UseImageControl>().id;
        man32 = tang3.GetComponent<UseSubGameobject>().man3.GetComponent<UseImageControl>().id;
    }
    public void SetMan4()
    {
        man40 = tang1.GetComponent<UseSubGameobject>().man4.GetComponent<UseImageControl>().id;
        man41 = tang2.GetComponent<UseSubGameobject>().man4.GetComponent<UseImageControl>().id;
        man42 = tang3.GetComponent<UseSubGameobject>().man4.GetComponent<UseImageControl>().id;
    }
    public void SetMan5()
    {
        man50 = tang1.GetComponent<UseSubGameobject>().man5.GetComponent<UseImageControl>().id;
        man51 = tang2.GetComponent<UseSubGameobject>().man5.GetComponent<UseImageControl>().id;
        man52 = tang3.GetComponent<UseSubGameobject>().man5.GetComponent<UseImageControl>().id;
    }
    public void SetMan6()
    {
        man60 = tang1.GetComponent<UseSubGameobject>().man6.GetComponent<UseImageControl>().id;
        man61 = tang2.GetComponent<UseSubGameobject>().man6.GetComponent<UseImageControl>().id;
        man62 = tang3.GetComponent<UseSubGameobject>().man6.GetComponent<UseImageControl>().id;
    }

}
