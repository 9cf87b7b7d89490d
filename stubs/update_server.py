#!/usr/bin/env python3
"""Stand-in for the archive update site that FormArchivio's "Aggiorna da internet" downloads from,
which can't be reached here. It listens on 127.0.0.1:PORT and answers a GET of any path ending in
/updates/archivio_lotto.zip with a zip, made at each request, holding ARCHIVE as archivio_lotto.txt;
any other path gets 404. Usage: update_server.py PORT ARCHIVE"""
import http.server, io, sys, zipfile

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        if not self.path.endswith('/updates/archivio_lotto.zip'):
            self.send_error(404)
            return
        data = io.BytesIO()
        with zipfile.ZipFile(data, 'w', zipfile.ZIP_DEFLATED) as archive:
            archive.write(sys.argv[2], 'archivio_lotto.txt')
        self.send_response(200)
        self.send_header('Content-Type', 'application/zip')
        self.send_header('Content-Length', str(len(data.getvalue())))
        self.end_headers()
        self.wfile.write(data.getvalue())

http.server.HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
