using System;
using UnityEngine;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;

namespace Sytavio.CHE
{
    public class UIFillController: MonoBehaviour
    {
        public Material mat ;
        [Range(0.0f,1.0f)]public float Value;
        public RectTransform target;
        [Range(0.0f,1.0f)]public float direction;
        [Range(0.0f,1.0f)]public float invert;

        public Image img;
        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {
            img = this.GetComponent<Image>();
            // Per-instance copy, so the property writes below do not change the shared material
            // used by other Images.
            img.material = new Material(img.material);
        }

        // Update is called once per frame
        void Update()
        {
            // Pushed every frame so inspector edits and resizing of target show at once; width and
            // height are in target's local rect units.
            img.material.SetFloat("_Fill" ,Value);
            img.material.SetFloat("_Width", target.rect.width);
            img.material.SetFloat("_Height", target.rect.height);
            img.material.SetFloat("_Direction", direction);
            img.material.SetFloat("_Invert", invert);
        }
        
    }

}
