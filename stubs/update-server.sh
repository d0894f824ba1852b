#!/usr/bin/env bash
# Stand-in for the shop's update server, a plain HTTP file server. Builds the served tree
# under ROOT from the text files beside this script (resgen makes the .bin config files,
# mcs the program files, arj the packages) and serves ROOT on 127.0.0.1:PORT.
# Usage: bash stubs/update-server.sh ROOT [PORT]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(realpath -m "$1")
port=${2:-8765}
rm -rf "$root"
mkdir -p "$root/Update/Data" "$root/pack/POS" "$root/pack/StoreA"
cd "$root"

# 配置文件：key=value 文本 -> .resources，服务器上以 .bin 存放
sed "s/@PORT@/$port/" "$here/Update/Server.txt" > pack/Server.txt
resgen pack/Server.txt pack/Server.resources
mv pack/Server.resources Update/Server.bin
for name in StoreList StoreA; do
	resgen "$here/Update/Data/$name.txt" "pack/$name.resources"
	mv "pack/$name.resources" "Update/Data/$name.bin"
done

# 程序包 App.ARJ：文件放在 POS 目录下
mcs -nologo -out:pack/POS/POS.EXE "$here/App/POS.cs"
mcs -nologo -target:library -out:pack/POS/POSLib.dll "$here/App/POS.cs"
(cd pack && arj a -r ../Update/App.ARJ POS >/dev/null)

# 店铺数据包 StoreA.ARJ：文件不带目录
cp "$here"/StoreA/* pack/StoreA/
(cd pack/StoreA && arj a ../../Update/Data/StoreA.ARJ ./* >/dev/null)

rm -rf pack
exec python3 -m http.server "$port" --bind 127.0.0.1 --directory "$root"
