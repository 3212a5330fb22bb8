using UnityEngine;

namespace WelbeVel.IAP
{
    public class vg_IAPProductButton : MonoBehaviour
    {
        public string productID;

        protected virtual void Awake()
        {
            vg_IAPManagers.instance.onPurchase.AddListener(OnPurchase);
        }

        public void BuyProduct()
        {
            vg_IAPManagers.instance.BuyProduct(productID);
        }

        void OnPurchase(vg_IAPManagers.IAPProduct product)
        {
            if (product.productID == productID)
                ProductPurchase(product);
        }

        protected virtual void ProductPurchase(vg_IAPManagers.IAPProduct product)
        {
        }
    }
}
