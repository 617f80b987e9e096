/*
 * Builds a plane inventory screen for the current company, grouped by model, for either passenger
 * or cargo planes. GetData sorts the company's planes by model and folds them into one row per
 * model in inventory, adding up per-row and overall counts. UpdateView then writes the overall
 * totals and the tab state to the UI. Awake must call GetData before scrollView.Init, because the
 * scroll view is sized from total_item_num. Choosing a row or the all-planes button passes the
 * selection through gl fields, opens the detail view and destroys this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Etc.Classes.Lang;

using UnityEngine.UI;

using DG.Tweening;

public class PlaneList : NetworkObject {
    private Lang lang_mgr;

    public RectTransform frame;
    public Text textTitle;
    public Button buttonPassenger,buttonCargo;

    public ScrollViewController scrollView;

    public Text[] text_sort = new Text[5];

    /// <summary>
    /// Number of filled rows at the start of inventory; only these rows are valid.
    /// </summary>
    private int total_item_num;

    public Sprite[] spriteBar = new Sprite[2];

    /// <summary>
    /// Each row holds one model. Owned planes count in column 1, ordered ones in column 3, and
    /// leased planes in column 4 whatever their order state.
    /// </summary>
    public int[,] inventory = new int[165, 5]; // 0:모델 , 1:보유 수 , 2:미배정 수 , 3:주문 수, 4:리스
    private int touched_idx = -1;

    private int font_size;
    private const int ASCII_FONT_SIZE = 30;
    private const int UNICODE_FONT_SIZE = 25;

    public Text textAllModel,textAllTotal,textAllUsed,textAllUnused,textAllOrder,textAllLease;

    private int all_total_num,all_unused_num,all_order_num,all_lease_num;

    protected override void Awake() {
        base.Awake();

        lang_mgr = new Lang("language",  "planelist_"+gl.Language);


        font_size = UNICODE_FONT_SIZE;
		// Languages 0, 2 and 3 use the larger font size; all others keep 25.
		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3){
			font_size = ASCII_FONT_SIZE;
		}



        textTitle.text = lang_mgr.getString("airplane_inventory");

        buttonPassenger.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
        buttonCargo.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");



        for(int i=0;i<5;i++){
            text_sort[i].text = lang_mgr.getString("text_sort_"+i);
            text_sort[i].fontSize = font_size;
        }
        

        textAllModel.text = lang_mgr.getString("all");


        GetData();



        scrollView.Init(transform.GetComponent<Canvas>(), this,18,total_item_num, GetOrder());

        UpdateView();

    }

    private void OnEnable(){
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(),1);
    }

    private void OnDisable(){
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    

	/// <summary>
	/// Returns the identity order 0..total_item_num-1, because GetData has already sorted the rows
	/// by model.
	/// </summary>
	private int[] GetOrder(){
        int[] l = new int[total_item_num];
        for(int i=0;i<l.Length;i++){
            l[i]=i;
        }

        return l;
		
	}


	

	/// <summary>
	/// Reads the global data again on each call, so every row and total is cleared first. This
	/// makes repeated calls from the tab switches safe.
	/// </summary>
	private void GetData(){

        all_total_num=0;
        all_unused_num=0;
        all_order_num=0;
        all_lease_num=0;

        for(int i=0;i<165;i++){
            for(int j=0;j<5;j++){
                inventory[i,j]=0;
            }
        }
        total_item_num = 0;  

        int idx;

        for(int i=0;i<gl.PlaneNum[gl.CompanyIndex];i++){
			gl.ItemOrder[i]=0;
		}

		// Pairwise ranking: for each pair, whichever plane has the larger model gains one rank,
		// and on a tie the later index does. For models [7,3,7] this gives ItemOrder [1,0,2], a
		// permutation of 0..n-1.
		for(int i=0;i<gl.PlaneNum[gl.CompanyIndex]-1;i++){
			for(int j=i+1;j<gl.PlaneNum[gl.CompanyIndex];j++){
				if(gl.Plane[gl.CompanyIndex,i].model > gl.Plane[gl.CompanyIndex,j].model){
					gl.ItemOrder[i]+=1;
				}else{
					gl.ItemOrder[j]+=1;
				}
			}
		}

        int idx2 = 0;
        int cnt = 0;

        for(int i=0;i<gl.PlaneNum[gl.CompanyIndex];i++){

            idx = total_item_num;

			// Finds the plane whose rank equals cnt, so planes are visited in ascending model
			// order.
			for(int j=0;j<gl.PlaneNum[gl.CompanyIndex];j++){
				if(gl.ItemOrder[j] == cnt){
					idx2 = j;
					break;
				}
			}

            // A model with classnum above zero counts as a passenger plane and zero as cargo.
            // Planes that don't match the active tab are skipped but still use up a rank.
            if((gl.PlaneInfo[gl.Plane[gl.CompanyIndex,idx2].model].classnum > 0 && gl.IsCargo == GameConstants.Passenger) || (gl.PlaneInfo[gl.Plane[gl.CompanyIndex,idx2].model].classnum == 0 && gl.IsCargo == GameConstants.Cargo)){

                // Looks for an existing row for this model; if none is found, idx stays at
                // total_item_num and starts a new row.
                for(int j=0;j<total_item_num;j++){
                    if(inventory[j,0] == gl.Plane[gl.CompanyIndex,idx2].model){
                        idx = j;
                        break;
                    }
                }

                inventory[idx,0] = gl.Plane[gl.CompanyIndex,idx2].model;

                // An order_status of zero or less means the plane is owned. A route_idx of -1
                // marks an owned plane with no route.
                if(gl.Plane[gl.CompanyIndex,idx2].order_status <= 0){
                    inventory[idx,0] = gl.Plane[gl.CompanyIndex,idx2].model;
                    inventory[idx,1]++;
                    all_total_num++;
                    

                    if(gl.Plane[gl.CompanyIndex,idx2].route_idx == -1){
                        inventory[idx,2]++;
                        all_unused_num++;
                    }
                }else{
                    inventory[idx,3]++;
                    all_order_num++;
                }

                if(gl.Plane[gl.CompanyIndex,idx2].value == 0){
                    inventory[idx,4]++;
                    all_lease_num++;
                }

                

                // The row count only grows when a new row was used.
                if(idx == total_item_num){
                    total_item_num++;
                }

            }

            cnt++;
            
        }
	}

    

    /// <summary>
    /// Restores the scroll offset and row index that TabList and SaveScrollOffset stored in gl
    /// before this view was destroyed.
    /// </summary>
    public void SetScrollViewPos(){
        scrollView.rectTrScrollLayer.localPosition = new Vector3(gl.SavePlaneListScrollOffSet.x,gl.SavePlaneListScrollOffSet.y,0f);
        touched_idx = gl.SavePlaneListScrollStartIndex;
    }

    public void SaveScrollOffset(){
        gl.SavePlaneListScrollOffSet = scrollView.rectTrScrollLayer.localPosition;
    }

    

    /// <summary>
    /// unit_idx is a row index into inventory, and its model becomes gl.SelectedModelIndex for the
    /// detail view.
    /// </summary>
    public void TabList(int unit_idx){

        gl.PlaySound_OpeningPage();


        int idx = unit_idx;
        

        gl.IsNewRoute = false;
		gl.SavePlaneListScrollStartIndex=idx;

        gl.IsAllPlaneDetail = false;
        gl.SelectedModelIndex = inventory[idx,0];

        // The offset has to be saved before Destroy so that SetScrollViewPos can restore it later.
        SaveScrollOffset();

        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));

        Destroy(gameObject);
    }

    public void UpdateView(){

        if(gl.IsCargo == GameConstants.Passenger){
            buttonPassenger.GetComponent<LeftSideButton>().select();
            buttonCargo.GetComponent<LeftSideButton>().deselect();

            textTitle.text = lang_mgr.getString("airplane_inventory")+" - "+lang_mgr.getString("cargo_type_0");
        }
        else if(gl.IsCargo == GameConstants.Cargo){
            buttonPassenger.GetComponent<LeftSideButton>().deselect();
            buttonCargo.GetComponent<LeftSideButton>().select();

            textTitle.text = lang_mgr.getString("airplane_inventory")+" - "+lang_mgr.getString("cargo_type_1");
        }

        textAllTotal.text = Currency.currency(all_total_num);
        // Used planes are owned minus unassigned: 5 owned with 2 unassigned shows 3. Ordered
        // planes appear in neither number.
        textAllUsed.text = Currency.currency(all_total_num-all_unused_num);
        textAllUnused.text = Currency.currency(all_unused_num);
        textAllOrder.text = Currency.currency(all_order_num);
        textAllLease.text = Currency.currency(all_lease_num);
    }

    public void Passenger() {
        gl.PlaySound_ClickButton();

        gl.IsCargo = GameConstants.Passenger;
        
            

        GetData();
        UpdateView();

        // The row count can change with the tab, so the scroll view gets a new order array sized
        // to the new total_item_num.
        scrollView.SetItemOrder(GetOrder());
    }

    public void Cargo() {
        gl.PlaySound_ClickButton();

        gl.IsCargo = GameConstants.Cargo;
        

        GetData();
        UpdateView();

        scrollView.SetItemOrder(GetOrder());
    }

    public void DetailAll(){
        gl.PlaySound_OpeningPage();


        gl.IsAllPlaneDetail = true;
        // A value of -1 together with IsAllPlaneDetail asks the detail view for all models rather
        // than a single one.
        gl.SelectedModelIndex = -1;

        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));

        Destroy(gameObject);
    }

    public void Close() {
        
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }


}
