/*
 * Toggles a material editor view with two child buttons. The up button shows the editor and the
 * drop button. The drop button hides both again, so it is visible only while the editor is open.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class MaterialPanel : MonoBehaviour
{
    GameObject drop;
    GameObject up;
    GameObject materialEditorView;



    void Awake()
    {
        drop = transform.Find("DropBtn").gameObject;
        up = transform.Find("UpBtn").gameObject;
        materialEditorView = transform.Find("MaterialEditorView").gameObject;
    }

    void Start()
    {
        // Subscribing here relies on Awake having already found both buttons by child name.
        UIClickListener.Get(drop).ClickHandler += DropClick;
        UIClickListener.Get(up).ClickHandler += UpBtnClick;
    }

    void UpBtnClick(GameObject obj)
    {
        this.materialEditorView.SetActive(true);
        this.drop.SetActive(true);
    }

    void DropClick(GameObject obj)
    {
        this.materialEditorView.SetActive(false);
        this.drop.SetActive(false);
    }

    void Update()
    {
    
    }
}
