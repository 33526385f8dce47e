#!/bin/sh
# Stand-in for the licensed Font Awesome Pro files: installs the pinned Font Awesome Free package
# and copies its stylesheets and webfonts into the paths the library embeds (src/Icons/fontawesome/).
# A licensee copies their Pro files to the same paths instead and skips this script.
set -e
here=$(cd "$(dirname "$0")" && pwd)
free="$here/node_modules/@fortawesome/fontawesome-free"
target="$here/../../src/Icons/fontawesome"
(cd "$here" && npm ci --no-audit --no-fund)
mkdir -p "$target/webfonts"
cp "$free/css/all.min.css" "$target/pro.min.css"
cp "$free/css/brands.min.css" "$target/brands.min.css"
for font in fa-regular-400 fa-solid-900 fa-brands-400; do
  cp "$free/webfonts/$font.woff2" "$target/webfonts/"
done
